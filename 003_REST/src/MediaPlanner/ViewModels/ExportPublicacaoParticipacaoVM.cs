/*
 * Carries one report: descriptive filter strings and totals on ExportPublicacaoParticipacaoVM,
 * plus the per-row ListaVeiculosVM entries in listaVeiculos.
 */
using System;
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels
{
    public class ExportPublicacaoParticipacaoVM 
    {
        public bool onlyOneMonth { get; set; } 
        /// <summary>
        /// Set from the local clock when the object is constructed, so it records creation time
        /// unless a caller or deserializer overwrites it.
        /// </summary>
        public DateTime dataEmissao { get; set; } = DateTime.Now;
        public string periodo { get; set; }
        public string tipoMedia { get; set; }
        public string veiculos { get; set; }
        public string categoria { get; set; }
        public string relatorio { get; set; }
        public string status { get; set; }
        public string edicao { get; set; }
        public string distribuicao { get; set; }
        public string periodicidade { get; set; }
        public string localidade { get; set; }
        public string regiao { get; set; }
        public string estado { get; set; }
        public int totalCirculacao { get; set; }
        public int totalVeiculo { get; set; }
        
        /// <summary>
        /// Starts as an empty list, so rows can be added without a null check.
        /// </summary>
        public List<ListaVeiculosVM> listaVeiculos { get; set; } = new List<ListaVeiculosVM>();

    }
    public class ListaVeiculosVM {
        public int posicao { get; set; }
        public double participacao { get; set; }
        public string veiculo { get; set; }
        public string periodicidade { get; set; }
        public string uf { get; set; }
        public int qtdIJA { get; set; }
        public double evolucaoMes { get; set; }
        public double evolucaoAno { get; set; }
        /// <summary>
        /// Unlike the parent's string periodo, this one is a DateTime.
        /// </summary>
        public DateTime periodo { get; set; }
        public int circulacao { get; set; }
    }
}
