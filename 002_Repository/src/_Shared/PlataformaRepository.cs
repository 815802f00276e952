/*
 * Supplies a fixed list of ten platforms, print and digital, each pairing an id key with a label.
 * No database is read.
 */
using Entities._Shared;
using System.Collections.Generic;

namespace Repository._Shared
{
    public class PlataformaRepository
    {
        public IEnumerable<Plataforma> Get()
        {
            // A new list is built on each call, so a caller that changes it does not affect the
            // next call. Callers receive the entries in the order written here.
            return new List<Plataforma>()
            {
                new Plataforma()
                {
                    // Each entry pairs a key in idPlataforma with its label. The fortnightly and
                    // monthly magazines share the single key revistaMensal, so they cannot be told
                    // apart by id.
                    idPlataforma = "jornal",
                    descricaoPlataforma = "Jornais"
                },
                new Plataforma()
                {
                    idPlataforma = "jornalSuplemento",
                    descricaoPlataforma = "Jornais - Suplementos"
                },
                new Plataforma()
                {
                    idPlataforma = "revistaSemanal",
                    descricaoPlataforma = "Revistas - Semanais"
                },
                new Plataforma()
                {
                    idPlataforma = "revistaMensal",
                    descricaoPlataforma = "Revistas - Quinzenais/Mensais"
                },
                new Plataforma()
                {
                    idPlataforma = "revistaDemais",
                    descricaoPlataforma = "Revistas - Demais Periodicidades"
                },
                new Plataforma()
                {
                    idPlataforma = "controlada",
                    descricaoPlataforma = "Controladas"
                },
                new Plataforma()
                {
                    idPlataforma = "gratuito",
                    descricaoPlataforma = "Gratuitos"
                },
                new Plataforma()
                {
                    idPlataforma = "desktop",
                    descricaoPlataforma = "Desktops"
                },
                new Plataforma()
                {
                    idPlataforma = "smartphone",
                    descricaoPlataforma = "Smartphones"
                },
                new Plataforma()
                {
                    idPlataforma = "tablet",
                    descricaoPlataforma = "Tablets"
                }
            };
        }
    }
}
