/*
 * One vehicle's row in a position and participation result. It holds identity and classification
 * strings and an integer circulacao. Six double figures are split by day range and by avulsa or
 * assinatura, alongside the day counts for those ranges. It ends with posicao, participacao,
 * evolucaoMes, evolucaoAno and qtdIJA.
 */
using System;

namespace Entities.PosicaoParticipacao
{
    public class ListaVeiculos
    {
        public DateTime periodo { get; set; }
        public int idVeiculo { get; set; }
        public string uf { get; set; }
        public string veiculo { get; set; }
        public string nomeFiliado { get; set; }
        public string periodicidade { get; set; }
        public int circulacao { get; set; }
        public string tipoVenda { get; set; }
        /// <summary>
        /// localidade is bool?, so a vehicle can be true, false or left null.
        /// </summary>
        public bool? localidade { get; set; }
        public double segDomCapital { get; set; }
        public double segDomInterior { get; set; }
        public double domingoAvulsa { get; set; }
        public double segSabAvulsa { get; set; }
        public double domingoAssinatura { get; set; }
        public double segSabAssinatura { get; set; }
        public int qtdeDiasSegDom { get; set; }
        public int qtdeDiasSegSab { get; set; }
        public int posicao { get; set; }
        /// <summary>
        /// Nothing in this type fixes whether these doubles are fractions or percentages.
        /// </summary>
        public double participacao { get; set; }
        public double evolucaoMes { get; set; }
        public double evolucaoAno { get; set; }
        public int qtdIJA { get; set; }
    }
}
