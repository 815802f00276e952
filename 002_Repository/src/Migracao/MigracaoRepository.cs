/*
 * Declares MigracaoRepository as a class with no members, so it runs no queries.
 */
#pragma warning disable CS8600, CS8602, CS8603, CS8625, CS8618, CS8629

using Dapper;
using Entities._Shared;
using Entities.Anunciante;
using Entities.Filiado;
using Repository.Common;

namespace Repository.Migracao;

public class MigracaoRepository
{
}
