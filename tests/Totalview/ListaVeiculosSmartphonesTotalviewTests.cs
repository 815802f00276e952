/*
 * Expects the smartphone list to answer only the device 3 row of DevicesData, which is 60 browsers
 * in state 35.
 */
using Xunit;

namespace Tests.Totalview
{
    public class ListaVeiculosSmartphonesTotalviewTests
    {
        [Fact]
        public void ListsTheMonthsBrowsersOfItsDevice()
        {
            DevicesData.Seed();

            Assert.Equal(new[] { "91201:Site 912:Digital:35:br-sp:60" }, TotalviewData.Post("ListaVeiculosSmartphonesTotalview"));
        }
    }
}
