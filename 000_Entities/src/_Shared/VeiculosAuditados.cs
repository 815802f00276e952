/*
 * Row with idEmpresa, idVeiculo and idProduto, their empresa and veiculo names, the idTipoVeiculo
 * and its description, periodicidade, cidadeVeiculo and website.
 */
namespace Entities._Shared
{
    public class VeiculosAuditados
    {
        public int idEmpresa { get; set; }
        public string empresa { get; set; }
        public int idVeiculo { get; set; }
        public string veiculo { get; set; }
        public int idProduto { get; set; }
        public int idTipoVeiculo { get; set; }
        public string descricaoTipoVeiculo { get; set; }
        public string periodicidade { get; set; }
        public string cidadeVeiculo { get; set; }
        public string website { get; set; }
    }
}
