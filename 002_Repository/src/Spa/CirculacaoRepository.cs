/*
 * Reads every row of the MySQL circulacao table, sorted by description, and maps codCirculacao and
 * descricaoCirculacao onto Circulacao's IdCirculacao and Descricao through column aliases that
 * Dapper matches by name.
 */
using Dapper;
using Entities.Spa;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Repository.Spa
{
    public class CirculacaoRepository
    {
        public async Task<IEnumerable<Circulacao>> GetCirculacaoList()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string sql = @"
                    SELECT  
	                    codCirculacao as IdCirculacao, descricaoCirculacao as Descricao
                    FROM circulacao
                    ORDER BY descricaoCirculacao";

                return await connection.QueryAsync<Circulacao>(sql);
            }
        }
    }
}
