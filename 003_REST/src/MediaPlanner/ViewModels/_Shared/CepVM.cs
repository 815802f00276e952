/*
 * A bool Resultado followed by string fields Cep through IdIBGE. Every field, IdIBGE included, is
 * text, so leading zeros in codes are kept.
 */
namespace REST.MediaPlanner.ViewModels._Shared
{
    public class CepVM
    {

        public bool Resultado { get; set; }
        
        public string Cep { get; set; }
        
        public string Logradouro { get; set; }
        
        public string LogradouroCurto { get; set; }
        
        public string Bairro { get; set; }
        
        public string Cidade { get; set; }
        
        public string Estado { get; set; }
        
        public string Uf { get; set; }
        
        public string IdIBGE { get; set; }
    }
}
