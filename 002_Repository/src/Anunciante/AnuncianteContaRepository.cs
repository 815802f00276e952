/*
 * Reads, inserts and deletes the rows of the AnuncianteConta table that link one advertiser id to
 * agency ids. Each method opens its own "CYSATIX" connection through BaseRepository. Create only
 * adds one row per agency id and Delete removes every row for an advertiser, so replacing an
 * advertiser's agencies takes Delete followed by Create. Exceptions are caught and turned into
 * null or false rather than thrown.
 */
using Dapper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Entities.Anunciante;

namespace Repository.Anunciante
{
    /// <summary>
    /// Repositóriao que representa a AnuncianteContaRepository para o sistema
    /// </summary>
    public class AnuncianteContaRepository
    {

        /// <summary>
        /// Méotod que recupera Agencias por Anúnciantes
        /// </summary>
        /// <param name="idAnunciante">int</param>
        /// <returns>Método que retorna Agenciasa por anuncianttes</returns>
        public async Task<IEnumerable<AnuncianteConta>> Get(int idAnunciante)
        {
            // The connection is disposed when the using block ends, whether the awaited query
            // returns or the catch path does.
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                try
                {
                    // The advertiser id is formatted into the SQL text, and rows come back ordered
                    // by agency id: agencies 7 and 3 for advertiser 5 return as 3 then 7.
                    string command = string.Format(@"
                    SELECT  IdAnuncianteConta,
                            IdAnunciante,
		                    IdAgencia
                    FROM AnuncianteConta
                    WHERE IdAnunciante = {0}
                    ORDER BY IdAgencia", idAnunciante);

                    return await connection.QueryAsync<AnuncianteConta>(command);
                }
                catch (System.Exception)
                {
                    // Any exception yields null rather than an empty sequence, so callers must
                    // check for null before enumerating.
                    return null;
                }



            }

        }
        /// <summary>
        /// Método para criar contas do anunciante
        /// </summary>
        /// <param name="anunciante">objeto Anúnciante</param>
        /// <returns>Bool</returns>
        public async Task<bool> Create(Entities.Anunciante.Anunciante anunciante)
        {
            // A null or empty agency list returns false without opening a connection, the same
            // result as a failed insert.
            if (anunciante.IdsAgencia == null || anunciante.IdsAgencia.Count() == 0)
            {
                return false;
            }

            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                try
                {
                    // Rows are inserted one at a time, each awaited before the next, with no
                    // surrounding transaction. If the third of five inserts throws, the first two
                    // rows remain and the method returns false.
                    foreach (var item in anunciante.IdsAgencia)
                    {
                        string command = "INSERT INTO AnuncianteConta (IdAnunciante, IdAgencia) VALUES(@IdAnunciante,@IdAgencia);";

                        // Dapper binds the anonymous object's IdAnunciante and IdAgencia
                        // properties to the @IdAnunciante and @IdAgencia parameters.
                        await connection.ExecuteAsync(command, new { anunciante.IdAnunciante, IdAgencia = item });
                    }

                    return true;

                }
                catch (System.Exception)
                {

                    return false;
                }
            }

        }
        /// <summary>
        /// Método para apagar Contas
        /// </summary>
        /// <param name="idAnunciante">int</param>
        public async Task<bool> Delete(int idAnunciante)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {

                try
                {
                    // Removes all agency links for the advertiser and returns true even when no
                    // row matched.
                    string command = string.Format(@"DELETE FROM AnuncianteConta WHERE idAnunciante = {0}", idAnunciante);
                    await connection.ExecuteAsync(command);
                    return true;
                    

                }
                catch (System.Exception)
                {

                    return false;
                }


            }
        }
    }
}
