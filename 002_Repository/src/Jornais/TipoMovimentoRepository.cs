/*
 * Lists code and description pairs from tipo_movimento, excluding codes 7, 8 and 9 and ordered by
 * code, and Dapper maps them to TipoMovimento. DISTINCT drops repeated pairs, and the buffered
 * rows are read before the connection is disposed.
 */
using System.Collections.Generic;
using System.Data;
using Dapper;
using Entities.Jornais;

namespace Repository.Jornais
{
    public class TipoMovimentoRepository
    {
        public IEnumerable<TipoMovimento> Get()
        {
            using (IDbConnection cn = BaseRepository.ConnectionMySQL())
            {
                var sqlImpressos = @" SELECT DISTINCT SQL_CACHE 
                        TM.codTipoMovimento AS idTipoMovimento, 
                        TM.descricaoTipoMovimento AS descricaoTipoMovimento
                    FROM 
                        tipo_movimento TM  
                    WHERE
                        codTipoMovimento NOT IN (7,8,9)                  
                    ORDER BY
                        TM.codTipoMovimento;";
                return cn.Query<TipoMovimento>(sqlImpressos);
            }
        }
    }
}
