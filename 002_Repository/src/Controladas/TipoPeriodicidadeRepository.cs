/*
 * Lists periodicity types with the latest month for which circulation data exists, formatted as a
 * Portuguese label.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;

namespace Repository.Controladas
{
    public class TipoPeriodicidadeRepository
    {
        public IEnumerable<TipoPeriodicidade> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // SET lc_time_names runs in the same command so that %b below yields Portuguese
                // month abbreviations in this session. Per periodicity, ultimoMesAno is the
                // greatest zero-padded anoFinal/mesFinal within the bounds. periodoFinal rebuilds
                // a date from its first four and last two characters, so YYYY07 becomes
                // YYYY-07-01, shown as month abbreviation/YYYY. The upper bound is the period read
                // from periodo_certificados for circulation type 3.
                var sqlQuery = @" SET lc_time_names = 'pt_BR';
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
                           P.codCirculacao IN (2,3,5,6,9,10,11) 
                           AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal)) 
                           BETWEEN 
                                   201505 
                           AND 
                           (
                               SELECT DISTINCT
                                      CONCAT(ano,IF(mes < 10,CONCAT(0,mes),mes))								 
                                FROM 
                                      periodo_certificados
                                WHERE 
                                      codTipoCirculacao IN (3) 
                                LIMIT 1
                           )
                    GROUP BY
                           CR.codTipoPeriodicidade;";

                return connection.Query<TipoPeriodicidade>(sqlQuery);
            }
        }
    }
}
