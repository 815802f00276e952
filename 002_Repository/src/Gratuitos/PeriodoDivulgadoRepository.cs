/*
 * Reads the first and last month and year of the period for publication type 12 from
 * periodo_certificados, taking a single row. FirstOrDefault returns null when nothing matches, and
 * the connection is disposed before returning.
 */
using Dapper;
using Entities._Shared;
using System.Data;
using System.Linq;

namespace Repository.Gratuitos
{
    public class PeriodoDivulgadoRepository
    {
        public PeriodoDivulgado Get()
        {
            using (IDbConnection cn = BaseRepository.ConnectionMySQL())
            {
                var sql = @"SELECT DISTINCT SQL_CACHE
                    mesInicial AS primeiroMes, 
                    anoInicial AS primeiroAno, 								 
                    mes AS ultimoMes, 
                    ano AS ultimoAno 
                  FROM periodo_certificados
                  WHERE codTipoPublicacao IN (12) 
                  LIMIT 1";
                return cn.Query<PeriodoDivulgado>(sql).FirstOrDefault();
            }
        }
    }
}
