using Tests.Revistas;

namespace Tests.Controladas
{
    /// <summary>Controlled titles: 91111 (print), 91112 (its type-11 digital edition), 91113 (codCirculacao 11, seated in state 9112)
    /// and the paid title 91114, which the Controladas reports leave out.</summary>
    public static class ControladasData
    {
        public static void Seed()
        {
            Magazines.Seed();
            Magazines.Title(91111, 2, 2, "Controlada 911");
            Magazines.Title(91112, 11, 2, "Controlada 911 - Digital");
            Magazines.Title(91113, 2, 11, "Controlada 911 Online", 9112);
            Magazines.Title(91114, 2, 1, "Revista 911");
        }
    }
}
