/*
 * Supplies periodicity types for filters from MySQL. The parameterless Get returns one row per
 * periodicity with the latest available month and a display label. The overload returns only the
 * description strings for a chosen set of ids.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;

namespace Repository.Revistas
{
    public class TipoPeriodicidadeRepository
    {
        public IEnumerable<TipoPeriodicidade> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // SET lc_time_names runs first in the same batch, so that %b in DATE_FORMAT yields
                // Portuguese month abbreviations in periodoFinal.
                var sql = @" SET lc_time_names = 'pt_BR';
                    SELECT SQL_CACHE
                           CR.codTipoPeriodicidade AS idTipoPeriodicidade,
                           TP.descricaoTipoPeriodicidade AS descricaoTipoPeriodicidade,
                           MAX(CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))) AS ultimoMesAno,
                           CONCAT('* Disponível até: ',DATE_FORMAT(STR_TO_DATE(CONCAT(LEFT(MAX(CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))),4), '-', RIGHT(MAX(CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))),2), '-', 1), '%Y-%c-%e'), '%b/%Y')) AS periodoFinal
                    FROM
                           circulacao_revista CR
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CR.codPublicacao
                    INNER JOIN
                           tipo_periodicidade TP ON TP.codTipoPeriodicidade = CR.codTipoPeriodicidade
                    WHERE 
                           CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal)) 
                           BETWEEN 
                           201501 
                           AND 
                           (
                               SELECT DISTINCT
                                      CONCAT(ano,IF(mes < 10,CONCAT(0,mes),mes))								 
                                FROM 
                                      periodo_certificados
                                WHERE 
                                      codTipoPublicacao IN (2)
                                      AND codTipoPeriodicidade IN (2) 
                                LIMIT 1
                           )
                           AND P.codCirculacao IN (1)
                    GROUP BY
                           CR.codTipoPeriodicidade;";

                return connection.Query<TipoPeriodicidade>(sql);
            }
        }

        /// <summary>
        /// A null list throws at ids.Count. An empty list falls back to IS NOT NULL and returns
        /// every description.
        /// </summary>
        public IEnumerable<string> Get(List<int> ids)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string whereIds = "TP.codTipoPeriodicidade IS NOT NULL";
                if (ids.Count > 0)
                {
                    // The ids are joined into the SQL text, so [2, 5] becomes
                    // "TP.codTipoPeriodicidade IN (2,5)".
                    whereIds = "TP.codTipoPeriodicidade IN (" + string.Join(",", ids.ToArray()) + ")";
                }

                // ORDER BY 1 sorts by the first selected column, the description.
                var sql = $@" SELECT SQL_CACHE
                           TP.descricaoTipoPeriodicidade AS descricaoTipoPeriodicidade
                    FROM
                           tipo_periodicidade TP 
                    WHERE 
                           {whereIds}
                    ORDER BY
                        1;";

                return connection.Query<string>(sql);
            }
        }
    }
}
