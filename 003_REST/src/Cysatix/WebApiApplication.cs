/*
 * Runs once when the ASP.NET application starts and passes the global HTTP configuration to
 * WebApiConfig.Register.
 */
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Routing;

namespace REST.Cysatix
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
