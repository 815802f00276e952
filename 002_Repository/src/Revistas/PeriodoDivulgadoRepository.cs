/*
 * Reads one row from periodo_certificados for publication type 2 and periodicity 2 and maps its
 * start and end month and year onto PeriodoDivulgado. FirstOrDefault returns null when no row
 * matches. LIMIT 1 has no ORDER BY, so the server picks the row.
 */
using System.Linq;
using Dapper;
using Entities;
using Entities._Shared;

namespace Repository.Revistas
{
    public class PeriodoDivulgadoRepository
    {
        public PeriodoDivulgado Get()
        {
            using (var cn = BaseRepository.ConnectionMySQL())
            {
                var sql = @"SELECT DISTINCT SQL_CACHE
                        mesInicial AS primeiroMes, 
                        anoInicial AS primeiroAno, 								 
                        mes AS ultimoMes, 
                        ano AS ultimoAno 
                  FROM 
                        periodo_certificados
                  WHERE 
                        codTipoPublicacao IN (2) 
                        AND codTipoPeriodicidade IN (2)
                  LIMIT 1";

                return cn.Query<PeriodoDivulgado>(sql).FirstOrDefault();
            }
        }
    }
}
