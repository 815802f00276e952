/*
 * Returns, for a requested month, each publication's edicaoDigital and
 * edicaoDigitalSemSobreposicao values from circulation_revista_complementar, using one MySQL query
 * run through Dapper. Post builds the month number and the optional home-state clause, splices
 * them into the query text, and returns the rows ordered by publication code.
 */
using Dapper;
using Entities._Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Controladas
{
    public class SobreposicaoRepository
    {
        public IEnumerable<Sobreposicao> Post(Filtros filtros)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {

                // Builds the same yyyyMM number as ListaVeiculosRepository and filters on state in
                // the same way, including the "IN (NULL)" that a list with no valid entry gives.
                string periodo = (filtros.periodo.mes < 10) ? filtros.periodo.ano + "0" + filtros.periodo.mes : filtros.periodo.ano + "" + filtros.periodo.mes;

                string estado = string.Empty;
                // A null permissao, or any other failure here, is swallowed and leaves the query
                // with no state filter.
                try
                {
                    if (filtros.permissao.estados != null && !filtros.permissao.estados.Equals("0,0,0"))
                    {
                        estado = "AND P.codUfSede IN (" + string.Join(",", filtros.permissao.estados.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0 && s.All(char.IsDigit)).DefaultIfEmpty("NULL")) + ")";
                    }
                }
                catch { }
                

                // The inner join drops complementary rows that have no publication. The month test
                // pads both ends of the ano/mes span to yyyyMM, so they compare against periodo
                // digit for digit. Type 11 and the circulation codes are filtered exactly as in
                // the first query of ListaVeiculosRepository.
                string query = @"SELECT SQL_CACHE
                            P.codPublicacao AS idVeiculo,
                            CASE
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo, 
                            CRC.edicaoDigital AS edicaoDigitalComSobreposicao,
                            CRC.edicaoDigitalSemSobreposicao AS edicaoDigitalSemSobreposicao
                    FROM 
                            circulacao_revista_complementar CRC
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CRC.codPublicacao                         
                    WHERE
                            " + periodo + @" BETWEEN CONCAT(CRC.ano,IF(CRC.mes < 10,CONCAT(0,CRC.mes),CRC.mes)) AND CONCAT(CRC.anoFinal,IF(CRC.mesFinal < 10,CONCAT(0,CRC.mesFinal),CRC.mesFinal))
                            AND P.codCirculacao IN (2,3,5,6,9,10,11)
                            AND P.codTipoPublicacao NOT IN (11)
                            " + estado + @"
                    ORDER BY
                            idVeiculo;";

                // Dapper's Query buffers rows by default, so they are all read before the using
                // block disposes the connection.
                return connection.Query<Sobreposicao>(query);
            }
        }
    }
}
