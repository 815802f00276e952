/*
 * Returns a fixed list of two report options, built anew on each call without any database access.
 */
using System.Collections.Generic;
using Dapper;
using Entities.PosicaoParticipacao;

namespace Repository.PosicaoParticipacao
{
    public class RelatorioRepository
    {
        public IEnumerable<Relatorio> Get()
        {
            IEnumerable<Relatorio> relatorios = new List<Relatorio>()
            {
                new Relatorio()
                {
                    // Ids are kept as strings, like the string-typed ids in the other fixed lists
                    // of this folder, so numeric comparisons need a conversion first.
                    idRelatorio = "1",
                    descricaoRelatorio = "Média do Período"
                },
                new Relatorio()
                {
                    idRelatorio = "2",
                    descricaoRelatorio = "Mês a Mês"
                }
            };

            return relatorios;
        }


    }
}
