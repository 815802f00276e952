/*
 * Groups one Pedido with its lists of Responsavel and Veiculo entries.
 */
using System.Collections.Generic;

namespace Entities.Associe
{
    /// <summary>
    /// Both lists stay null until assigned, so callers must check them before iterating.
    /// </summary>
    public class Associe
    {
        public Pedido Pedido { get; set; }
        public List<Responsavel> Responsaveis { get; set; }
        public List<Veiculo> Veiculos { get; set; }
    }
}
