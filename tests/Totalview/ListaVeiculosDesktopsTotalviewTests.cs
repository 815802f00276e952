using Xunit;

namespace Tests.Totalview
{
    public class ListaVeiculosDesktopsTotalviewTests
    {
        [Fact]
        public void SumsTheMonthsBrowsersByStateAndAbroadAsInternational()
        {
            DevicesData.Seed();

            // any day of the month reads the month's last day; weekly rows, other months and institutes don't count
            Assert.Equal(new[] { "91201:Site 912:Digital:0:br-in:25", "91201:Site 912:Digital:35:br-sp:150" }, TotalviewData.Post("ListaVeiculosDesktopsTotalview", "2023-03-15"));
            Assert.Contains("91201:Site 912:Digital:35:br-sp:150", TotalviewData.Post("ListaVeiculosDesktopsTotalview", "2023-03-31"));
        }
    }
}
