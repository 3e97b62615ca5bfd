/*
 * Gives a console process an ASP.NET-style hosting environment. BeginRequest records the
 * application paths in AppDomain data, then installs an HttpContext built on a SimpleWorkerRequest
 * for /default.aspx whose output is discarded.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace LoginServiceLib.Example
{
    /// <summary>
    /// 网站宿主的一部分：如 Mono 的 ASP.NET 宿主一样登记应用目录（其 web.config 提供 appSettings），
    /// 并为一次来自 127.0.0.1 的请求提供 HttpContext.Current
    /// </summary>
    public class WebHost : SimpleWorkerRequest
    {
        private static readonly string AppPath = AppDomain.CurrentDomain.BaseDirectory;

        private WebHost() : base("/", AppPath, "default.aspx", "", TextWriter.Null)
        {
        }

        /// <summary>
        /// The leading slash is trimmed because Path.Combine returns a rooted second path
        /// unchanged; for example, "/web.config" becomes BaseDirectory plus "web.config".
        /// </summary>
        public override string MapPath(string path)
        {
            return Path.Combine(AppPath, path.TrimStart('/'));
        }

        public static void BeginRequest()
        {
            AppDomain.CurrentDomain.SetData(".appPath", AppPath);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            HttpContext.Current = new HttpContext(new WebHost());
        }
    }
}
