/*
 * Holds one newspaper listing row. It carries the vehicle, filiado, site and location ids, edition
 * type, format, day coverage (as text and as a count), sale type and movement type.
 */
namespace Entities.Jornais
{
    public class ListaVeiculos
    {
        public int idVeiculo { get; set; }
        public string veiculo { get; set; }
        public string nomeFiliado { get; set; }
        public string site { get; set; }
        public string cidade { get; set; }
        public string UF { get; set; }
        public int idTipoEdicao { get; set; }
        public string descricaoTipoEdicao { get; set; }
        public int idRegiao { get; set; }
        public int idEstado { get; set; }
        public int idCidade { get; set; }
        /// <summary>
        /// diasDaSemana is free text, while qtdeDias is the integer day count.
        /// </summary>
        public string diasDaSemana { get; set; }
        public int idTipoFormato { get; set; }
        public string descricaoTipoFormato { get; set; }
        public int qtdeDias { get; set; }
        public int idTipoVenda { get; set; }
        public string descricaoTipoVenda { get; set; }
        public int idTipoMovimento { get; set; }
        public string descricaoTipoMovimento { get; set; }
        /// <summary>
        /// There are seven 64-bit weekday counts, and each average is paired with a total; the
        /// class only stores these numbers and does not compute them.
        /// </summary>
        public long domingo { get; set; }
        public long segunda { get; set; }
        public long terca { get; set; }
        public long quarta { get; set; }
        public long quinta { get; set; }
        public long sexta { get; set; }
        public long sabado { get; set; }
        public double mediaSegSab { get; set; }
        public long totalSegSab { get; set; }
        public double mediaSegDom { get; set; }
        public long totalSegDom { get; set; }
    }
}
