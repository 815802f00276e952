/*
 * Reads periodicity types from MySQL, either all of them as id and description pairs or only the
 * descriptions for chosen ids.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Entities._Shared;

namespace Repository.PosicaoParticipacao
{
    public class TipoPeriodicidadeRepository
    {
        public IEnumerable<TipoPeriodicidade> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The SET statement changes the session's lc_time_names before the SELECT runs.
                // ToList reads every row before the connection is disposed.
                return connection.Query<TipoPeriodicidade>
                    (@" SET lc_time_names = 'pt_BR';
                    SELECT SQL_CACHE
                           TP.codTipoPeriodicidade AS idTipoPeriodicidade,
                           TP.descricaoTipoPeriodicidade AS descricaoTipoPeriodicidade
                    FROM
                           tipo_periodicidade TP;"
                    ).ToList();
            }
        }
        public IEnumerable<string> Get(List<int> ids)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string id = "TP.codTipoPeriodicidade IS NOT NULL";
                // An empty list keeps the always-true IS NOT NULL condition and returns every
                // description; otherwise ids such as [1, 3] become IN (1,3). ORDER BY 1 sorts by
                // the description.
                if (ids.Count > 0) id = "TP.codTipoPeriodicidade IN (" + (string.Join(",", ids.ToArray())) + ")";

                return connection.Query<string>
                    (@" SELECT SQL_CACHE
                           TP.descricaoTipoPeriodicidade AS descricaoTipoPeriodicidade
                    FROM
                           tipo_periodicidade TP 
                    WHERE 
                           " + id + @"
                    ORDER BY
                        1;"
                    ).ToList();
            }
        }
    }
}
