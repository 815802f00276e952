/*
 * Advertiser with name, company and profile ids, and its list of User entries, which starts null.
 */
using System.Collections.Generic;
using Entities._Shared;

namespace Entities.Responsaveis
{
    public class ResponsaveisAnunciante
    {
        public int IdAnunciante { get; set; }
        public string Nome { get; set; }
        public int IdEmpresa { get; set; }
        public int IdPerfil { get; set; }
        public List<User> Users { get; set; }
    }
}
