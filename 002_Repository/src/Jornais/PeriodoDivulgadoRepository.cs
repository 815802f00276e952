/*
 * Reads the first and last month and year of the period from periodo_certificados, restricted to
 * publication type 1 and periodicity 1, and takes one row. FirstOrDefault yields null when nothing
 * matches, and each call opens and disposes its own connection.
 */
using Dapper;
using Entities._Shared;
using System.Data;
using System.Linq;

namespace Repository.Jornais
{
    public class PeriodoDivulgadoRepository
    {
        public PeriodoDivulgado Get()
        {
            using (IDbConnection cn = BaseRepository.ConnectionMySQL())
            {
                var sqlImpressos = @"SELECT DISTINCT SQL_CACHE
                        mesInicial AS primeiroMes, 
                        anoInicial AS primeiroAno, 								 
                        mes AS ultimoMes, 
                        ano AS ultimoAno 
                  FROM 
                        periodo_certificados
                  WHERE 
                        codTipoPublicacao IN (1) 
                        AND codTipoPeriodicidade IN (1) 
                  LIMIT 1";
                return cn.Query<PeriodoDivulgado>(sqlImpressos).FirstOrDefault();
            }
        }
    }
}
