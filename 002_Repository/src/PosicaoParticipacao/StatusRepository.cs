/*
 * Returns a fixed list of two status options, built anew on each call without any database access.
 */
using System.Collections.Generic;
using Dapper;
using Entities.PosicaoParticipacao;

namespace Repository.PosicaoParticipacao
{
    public class StatusRepository
    {
        public IEnumerable<Status> Get()
        {
            IEnumerable<Status> status = new List<Status>()
            {
                new Status()
                {
                    // The id is a one-letter code rather than a number: "A" pairs with the active
                    // entry and "I" with the inactive one.
                    idStatus = "A",
                    descricaoStatus = "Ativas"
                },
                new Status()
                {
                    idStatus = "I",
                    descricaoStatus = "Inativas"
                }
            };

            return status;
        }


    }
}
