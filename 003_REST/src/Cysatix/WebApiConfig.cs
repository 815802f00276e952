/*
 * Configures Web API at startup: the TLS versions allowed for outgoing connections, routing,
 * formatters and CORS.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Formatting;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // This is a process-wide setting for outgoing .NET connections that go through
            // ServicePointManager. It does not apply to incoming requests.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            config.MapHttpAttributeRoutes();
            // Actions without a Route attribute are matched here. folder is a required segment
            // that selects nothing, so GET /_Shared/VeiculosOOHAuditados reaches that controller's
            // Get.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "{folder}/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );

            config.Formatters.Add(new BsonMediaTypeFormatter());
            // When Register runs through GlobalConfiguration.Configure, this is the same
            // collection as config. Removing the XML formatter leaves JSON as the default, while
            // BSON is still chosen when the Accept header asks for it.
            var json = GlobalConfiguration.Configuration.Formatters;
            json.Remove(json.XmlFormatter);
            var jsonSerializerSettings = json.JsonFormatter.SerializerSettings;

            jsonSerializerSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
            // Property names are sent in camelCase, so StatusCode is serialized as statusCode.
            jsonSerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            // Without this call the EnableCors attributes on the controllers have no effect.
            config.EnableCors();
        }
    }
}
