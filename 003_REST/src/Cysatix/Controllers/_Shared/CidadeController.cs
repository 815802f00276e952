/*
 * Serves Cidade data from the shared CidadeServices through three GET overloads: all cities, one
 * city by idCidade, or cities matching a name string.
 */
using Entities._Shared;
using Services._Shared;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers._Shared;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class CidadeController : ApiController
{
    #region Constructor
    private CidadeServices _cidadeServices;

    public CidadeController()
    {
        _cidadeServices = new CidadeServices();
    }
    #endregion Constructor

    #region Methods
    public IEnumerable<Cidade> Get()
    {
        return _cidadeServices.Get();
    }

    /// <summary>
    /// Web API picks the overload from the parameter names in the request. ?idCidade=5 reaches this
    /// one, ?cidade= reaches the string one, and a request with neither gets the full list.
    /// </summary>
    public Cidade Get(int idCidade)
    {
        return _cidadeServices.Get(idCidade);
    }

    public IEnumerable<Cidade> Get(string cidade)
    {
        return _cidadeServices.Get(cidade);
    }
    #endregion Methods

}
