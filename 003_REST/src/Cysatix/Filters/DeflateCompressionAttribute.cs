/*
 * Replaces a finished response body with a gzip-compressed copy and relabels its headers, with
 * CompressionHelper doing the compression. The filter works on the body after the action's result
 * has already been serialized, so it compresses whatever bytes the formatter produced. Whatever
 * Content-Type the response had, it leaves with application/json and a Content-encoding header of
 * GZip.
 */
using System.Web.Http;
using System.Web.Http.Filters;
using Ionic.Zlib;

namespace REST.Cysatix.Filters
{
    public class DeflateCompressionAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(HttpActionExecutedContext actContext)
        {
            // No response (the action threw) is left to the error handling. An answer without
            // content keeps none: the host (Mono) fails on an empty body and loses the status.
            var content = actContext.Response?.Content;
            if (content == null) return;
            // Reads the whole serialized body at once and blocks on the task, because this
            // override is synchronous.
            var bytes = content.ReadAsByteArrayAsync().Result;
            var zlibBytes = CompressionHelper.DeflateByte(bytes);

            actContext.Response.Content = new System.Net.Http.ByteArrayContent(zlibBytes);
            actContext.Response.Content.Headers.Remove("Content-Type");
            actContext.Response.Content.Headers.Add("Content-encoding", "GZip");
            actContext.Response.Content.Headers.Add("Content-Type", "application/json");

            base.OnActionExecuted(actContext);
        }
    }

    public class CompressionHelper
    {
        public static byte[] DeflateByte(byte[] str)
        {
            // Null input gives null. An empty array still produces a gzip stream holding only the
            // header and trailer.
            if (str == null)
            {
                return null;
            }

            using (var output = new System.IO.MemoryStream())
            {
                // The compressor must be disposed before ToArray because disposing writes the
                // final block and the gzip trailer. ToArray still works on the MemoryStream after
                // the GZipStream has closed it.
                using (var compressor = new GZipStream(output, CompressionMode.Compress, CompressionLevel.BestSpeed))
                {
                    compressor.Write(str, 0, str.Length);
                }
                return output.ToArray();
            }
        }
    }
}
