/*
 * Expects the supplement list to answer the type 3 and type 7 titles that TotalviewData seeds,
 * each with the circulation of its one state, 80 and 60.
 */
using Xunit;

namespace Tests.Totalview
{
    public class ListaVeiculosJornaisSuplementosTotalviewTests
    {
        [Fact]
        public void SumsTheSupplementsByState()
        {
            TotalviewData.Seed();

            Assert.Equal(new[] { "91213:Suplemento 912:Impresso:9121:br-ga:80", "91214:Caderno 912 - Extraordinária:Impresso:9122:br-gb:60" }, TotalviewData.Post("ListaVeiculosJornaisSuplementosTotalview"));
        }
    }
}
