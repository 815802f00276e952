/*
 * Supplies a fixed, in-memory list of three categories, built anew on each call without any
 * database access.
 */
using System.Collections.Generic;
using Dapper;
using Entities.PosicaoParticipacao;

namespace Repository.PosicaoParticipacao
{
    public class CategoriaRepository
    {
        public IEnumerable<Categoria> Get()
        {

            IEnumerable<Categoria> categorias = new List<Categoria>()
            {
                new Categoria()
                {
                    // An id may hold several comma-separated values, so one category stands for a
                    // group of ids and idCategoria has to be handled as a list string, not a
                    // single key.
                    idCategoria = "4",
                    descricaoCategoria = "Jornal Pago"
                },

                new Categoria()
                {
                    idCategoria = "2,3,5,6,9,10",
                    descricaoCategoria = "Controladas"
                },

                new Categoria()
                {
                    idCategoria = "1,11",
                    descricaoCategoria = "Revista Paga"
                }
            };

            return categorias;
        }
    }
}
