/*
 * Maps tipo_publicacao rows to TipoVeiculo objects over per-call MySQL connections. Each query
 * trims a fixed prefix from the description. Get returns every type, Get(id) returns one code, and
 * Post returns only the types whose publications have gra_dados_gratuito_planner rows for a given
 * month and year, reaching them through the publicacao table.
 */
using Dapper;
using Entities.Gratuitos;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Gratuitos
{
    public class TipoVeiculoRepository
    {

        public IEnumerable<TipoVeiculo> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // REPLACE removes every occurrence of 'Gratuitas - Ambiente ' from the
                // description, so 'Gratuitas - Ambiente X' is returned as 'X'. Sorting uses the
                // untrimmed column, so the order can differ from sorting on the returned text.
                string query = " SELECT DISTINCT SQL_CACHE \r\n                        TP.codTipoPublicacao AS idTipoVeiculo, \r\n                        REPLACE(TP.descricaoCodTipoPublicacao, 'Gratuitas - Ambiente ', '') AS descricaoTipoVeiculo\r\n                    FROM \r\n                        tipo_publicacao TP                          \r\n                    ORDER BY\r\n                        TP.descricaoCodTipoPublicacao;";
                return connection.Query<TipoVeiculo>(query);
            }
        }

        public TipoVeiculo Get(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The id is formatted into the WHERE clause. The type's default comes back when no
                // code matches.
                string query = string.Format(" SELECT DISTINCT SQL_CACHE \r\n                        TP.codTipoPublicacao AS idTipoVeiculo, \r\n                        REPLACE(TP.descricaoCodTipoPublicacao, 'Gratuitas - Ambiente ', '') AS descricaoTipoVeiculo\r\n                    FROM \r\n                        tipo_publicacao TP      \r\n                    WHERE \r\n                        TP.codTipoPublicacao = {0};", id);
                return connection.Query<TipoVeiculo>(query).FirstOrDefault();
            }
        }

        public IEnumerable<TipoVeiculo> Post(Filtros filtros)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Planner rows link to publicacao through idPublicacao, and publicacao links to
                // the type, so the query needs two joins. A type with many publications or records
                // still appears once because of DISTINCT.
                string query = " SELECT DISTINCT SQL_CACHE \r\n                        TP.codTipoPublicacao AS idTipoVeiculo, \r\n                        REPLACE(TP.descricaoCodTipoPublicacao, 'Gratuitas - Ambiente ', '') AS descricaoTipoVeiculo\r\n                    FROM \r\n                        tipo_publicacao TP      \r\n                    INNER JOIN     \r\n                        publicacao P ON P.codTipoPublicacao = TP.codTipoPublicacao\r\n                    INNER JOIN     \r\n                        gra_dados_gratuito_planner GDGP ON GDGP.idPublicacao = P.codPublicacao\r\n                    WHERE \r\n                        GDGP.mes = @mes \r\n                        AND GDGP.ano = @ano \r\n                    ORDER BY\r\n                        TP.descricaoCodTipoPublicacao;";
                // The month and year are bound as parameters from filtros.periodo.
                return connection.Query<TipoVeiculo>(query, new { mes = filtros.periodo.mes, ano = filtros.periodo.ano });
            }
        }
    }
}
