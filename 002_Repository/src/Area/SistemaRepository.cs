using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Repository.Area
{
    /// <summary>
    /// Classe de acesso a tabela system
    /// </summary>
    public class SistemaRepository
    {
        /// <summary>
        /// Método que recupera todos os sistemas
        /// </summary>
        public async Task<IEnumerable<Sistema>> GetAll()
        {
            // Lists every connected system from the AUTH database, with no filter or ordering.
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                string command = @"
                    SELECT  id as idSystem,
		                    description,
		                    url,
		                    hashKey
                    FROM system";

                // Every system row is returned, including the hashKey column.
                return await connection.QueryAsync<Sistema>(command);
            }
        }
    }
}
