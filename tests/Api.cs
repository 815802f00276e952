using Newtonsoft.Json.Linq;
using REST.Cysatix;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Web.Http;

namespace Tests
{
    /// <summary>The app's routes in memory, joined by WebApiConfig.Register as the start joins them.</summary>
    public static class Api
    {
        private static readonly HttpClient Client = CreateClient();

        private static HttpClient CreateClient()
        {
            // System.Web's first use (HttpUtility, HttpRequest) swaps Mono's configuration for the web one, which holds
            // no appSettings outside a host: that step is taken here and the app's configuration put back.
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            var appConfig = ConfigurationManager.AppSettings != null ? system.GetValue(null) : null;
            System.Web.HttpUtility.HtmlEncode("");
            system.SetValue(null, appConfig);

            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            // Register sets the JSON settings on the global configuration, which is this same one when hosted.
            config.Formatters.JsonFormatter.SerializerSettings = GlobalConfiguration.Configuration.Formatters.JsonFormatter.SerializerSettings;
            config.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;
            return new HttpClient(new HttpServer(config)) { BaseAddress = new System.Uri("http://localhost/") };
        }

        public static HttpResponseMessage Send(HttpMethod method, string url, string json = null)
        {
            var request = new HttpRequestMessage(method, url);
            if (json != null)
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            return Client.SendAsync(request).Result;
        }

        /// <summary>The body as text, unzipped where DeflateCompression zipped it.</summary>
        public static string Body(HttpResponseMessage response)
        {
            var bytes = response.Content.ReadAsByteArrayAsync().Result;
            if (response.Content.Headers.ContentEncoding.Any(e => e.ToLower() == "gzip"))
                using (var zip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                using (var reader = new StreamReader(zip))
                    return reader.ReadToEnd();
            return Encoding.UTF8.GetString(bytes);
        }

        public static JToken Json(HttpResponseMessage response) => JToken.Parse(Body(response));

        public static JToken Get(string url) => Json(Send(HttpMethod.Get, url));

        public static JToken Post(string url, object body) => Json(Send(HttpMethod.Post, url, JToken.FromObject(body).ToString()));

        /// <summary>HttpContext.Current as a host sets it, for actions that read it (the in-memory server sets none).</summary>
        public static void AsIfHosted()
        {
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://localhost/", ""), new System.Web.HttpResponse(TextWriter.Null));
        }
    }
}
