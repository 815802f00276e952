/*
 * Reads the starting and ending month and year from periodo_certificados for codTipoCirculacao 3
 * and returns them as one PeriodoDivulgado, or null when no row matches.
 */
using Dapper;
using Entities._Shared;
using System.Data;
using System.Linq;

namespace Repository.Controladas
{
    public class PeriodoDivulgadoRepository
    {
        public PeriodoDivulgado Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string query = @"SELECT DISTINCT SQL_CACHE
                        mesInicial AS primeiroMes, 
                        anoInicial AS primeiroAno, 				 
                        mes AS ultimoMes, 
                        ano AS ultimoAno 
                  FROM 
                        periodo_certificados
                  WHERE 
                        codTipoCirculacao IN (3) 
                  LIMIT 1";

                // There is no ORDER BY, so when several distinct rows exist LIMIT 1 keeps
                // whichever one the server returns first.
                return connection.Query<PeriodoDivulgado>(query).FirstOrDefault();
            }
        }
    }
}
