/*
 * Plain record with a DataHora timestamp and six string fields, among them Plataforma, Publicacao,
 * AnoMes, Pasta and Caminho; it has no logic.
 */
using System;

namespace Entities.VerificacaoImpresso
{
    public class VerificacaoImpresso
    {
        public DateTime DataHora { get; set; }
        public string Plataforma { get; set; }
        public string Filiado { get; set; }
        public string Publicacao { get; set; }
        public string AnoMes { get; set; }
        public string Pasta { get; set; }
        public string Caminho { get; set; }
    }
}
