using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace PelriNia.Tests
{
    /// <summary>
    /// Runs pages in ASP.NET (Mono's System.Web), in an application domain of its own, over a
    /// folder made of example/'s pages and web.config (its connection string pointed at the
    /// stand-in SQL Server) and tests/web/'s pages, with PelriNia in its bin/.
    /// </summary>
    public class ShopSite : MarshalByRefObject
    {
        public static ShopSite Create(string p_ConnectionString)
        {
            string l_Site = Path.Combine(Path.GetTempPath(), "pelrinia-site-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(l_Site, "bin"));
            foreach (string l_Folder in new[] { "example", Path.Combine("tests", "web") })
            {
                foreach (string l_Page in Directory.GetFiles(Path.Combine(SqlServerStandIn.Root, l_Folder), "*.aspx"))
                {
                    File.Copy(l_Page, Path.Combine(l_Site, Path.GetFileName(l_Page)));
                }
            }
            string l_Config = File.ReadAllText(Path.Combine(SqlServerStandIn.Root, "example", "web.config"));
            File.WriteAllText(Path.Combine(l_Site, "web.config"), Regex.Replace(l_Config, "value=\"Data Source=[^\"]*\"", "value=\"" + p_ConnectionString + "\""));
            foreach (string l_Assembly in new[] { "PelriNia.dll", "PelriNia.Tests.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, l_Assembly), Path.Combine(l_Site, "bin", l_Assembly));
            }
            return (ShopSite)ApplicationHost.CreateApplicationHost(typeof(ShopSite), "/", l_Site);
        }

        /// <summary>
        /// The response body of one GET request, once ASP.NET has ended it.
        /// </summary>
        public string Get(string p_Page, string p_Query)
        {
            StringWriter l_Output = new StringWriter();
            Request l_Request = new Request(p_Page, p_Query, l_Output);
            HttpRuntime.ProcessRequest(l_Request);
            l_Request.Ended.WaitOne();
            return l_Output.ToString();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private class Request : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Ended = new ManualResetEvent(false);

            public Request(string p_Page, string p_Query, TextWriter p_Output) : base(p_Page, p_Query, p_Output)
            {
            }

            public override void EndOfRequest()
            {
                base.EndOfRequest();
                Ended.Set();
            }
        }
    }
}
