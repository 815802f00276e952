/*
 * Finds the first and last published month and year for a platform name. Most names choose a
 * condition on publication type, periodicity or circulation type and read one row of
 * periodo_certificados from MySQL. Desktop, smartphone and tablet instead use the SQL Server
 * connection named WEB. There the range starts at month 1 of 2015 and ends at the latest
 * production lastDay.
 */
using Dapper;
using Entities._Shared;
using System.Data;
using System.Linq;

namespace Repository.Totalview
{
    public class PeriodoDivulgadoRepository
    {
        public PeriodoDivulgado Get(string plataforma)
        {
            var filtroPlataforma = "";
            var useMySQL = true;

            // The comparisons are exact and case-sensitive, and each name matches at most one
            // branch, so filtroPlataforma ends up holding a single condition.
            if (plataforma == "jornal")
            {
                filtroPlataforma = @"codTipoPublicacao IN (1)
                                 AND codTipoPeriodicidade IN (1)";
            }

            if (plataforma == "jornalSuplemento")
            {
                filtroPlataforma = @"codTipoPublicacao IN (3)
                                 AND codTipoPeriodicidade IN (1)";
            }

            if (plataforma == "revistaSemanal")
            {
                filtroPlataforma = @"codTipoPublicacao IN (2)
                                 AND codTipoPeriodicidade IN (2)";
            }

            if (plataforma == "revistaMensal")
            {
                filtroPlataforma = @"codTipoPublicacao IN (2)
                                 AND codTipoPeriodicidade IN (4)";
            }

            if (plataforma == "revistaDemais")
            {
                filtroPlataforma = @"codTipoPublicacao IN (2)
                                 AND codTipoPeriodicidade IN (5)";
            }

            if (plataforma == "controlada")
            {
                filtroPlataforma = "codTipoCirculacao IN (3)";
            }

            if (plataforma == "gratuito")
            {
                filtroPlataforma = "codTipoPublicacao IN (12)";
            }

            if (plataforma == "desktop" || plataforma == "smartphone" || plataforma == "tablet")
            {
                useMySQL = false;
            }

            if (useMySQL)
            {
                using (IDbConnection conn = BaseRepository.ConnectionMySQL())
                {
                    // filtroPlataforma is concatenated into WHERE. DISTINCT with LIMIT 1 and no
                    // ORDER BY returns one matching row, and FirstOrDefault gives null when none
                    // matches.
                    string sql = @"SELECT DISTINCT SQL_CACHE
                        mesInicial AS primeiroMes, 
                        anoInicial AS primeiroAno, 								 
                        mes AS ultimoMes, 
                        ano AS ultimoAno 
                      FROM 
                            periodo_certificados
                      WHERE 
                            " + filtroPlataforma + @"
                      LIMIT 1";

                    return conn.Query<PeriodoDivulgado>(sql).FirstOrDefault();
                }
            }
            else
            {
                using (IDbConnection conn = BaseRepository.ConnectionSQL("WEB"))
                {
                    // MAX without GROUP BY always yields one row, so when nothing matches,
                    // ultimoMes and ultimoAno come back NULL rather than no row. A latest lastDay
                    // in March gives ultimoMes 3.
                    string sql = @"SELECT
                            1 AS primeiroMes, 
                            2015 AS primeiroAno, 								 
                            MONTH(MAX(lastDay)) AS ultimoMes,
	                        YEAR(MAX(lastDay)) AS ultimoAno 
                         FROM 
	                        dbo.management_status
                         WHERE 
	                        flagProduction = 1 
	                        AND idWeek IS NULL 
	                        AND idInstitute = 1";

                    return conn.Query<PeriodoDivulgado>(sql).FirstOrDefault();
                }
            }
        }
    }
}
