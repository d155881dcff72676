using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PelriNia.Tests
{
    /// <summary>
    /// Starts the stand-in SQL Server (stubs/SqlServer, built with the tests) on a free port of
    /// 127.0.0.1 over an empty SQLite file, for the tests of the SqlServer collection.
    /// </summary>
    public class SqlServerStandIn : IDisposable
    {
        /// <summary>
        /// Root is the nearest directory, from the build output upward, that contains stubs.
        /// </summary>
        public static readonly string Root = FindRoot();
        public readonly string ConnectionString;
        private readonly Process i_Process;
        private readonly string i_DbFile;

        public SqlServerStandIn()
        {
            string l_BuildDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            // For a build directory like .../tests/bin/Debug/net10.0/, trimming and taking the
            // parent gives .../Debug, so the configuration is "Debug" and the stub is taken from
            // the same configuration.
            string l_Configuration = Path.GetFileName(Path.GetDirectoryName(l_BuildDirectory));
            string l_Program = Path.Combine(Root, "stubs", "SqlServer", "bin", l_Configuration, "net10.0", "SqlServerStandIn.dll");
            i_DbFile = Path.Combine(Path.GetTempPath(), "pelrinia-" + Guid.NewGuid().ToString("N") + ".db");
            ProcessStartInfo l_Start = new ProcessStartInfo("dotnet", "\"" + l_Program + "\" 0 \"" + i_DbFile + "\"");
            l_Start.UseShellExecute = false;
            l_Start.RedirectStandardOutput = true;
            i_Process = Process.Start(l_Start);
            // This blocks until the server writes its first line. The text after the last space is
            // taken as the Data Source, so a line ending in " X" gives Data Source=X.
            string l_Line = i_Process.StandardOutput.ReadLine();
            ConnectionString = "Data Source=" + l_Line.Substring(l_Line.LastIndexOf(' ') + 1) + ";Initial Catalog=Shop;User ID=shop;Password=shop;Encrypt=false";
        }

        private static string FindRoot()
        {
            string l_Directory = AppDomain.CurrentDomain.BaseDirectory;
            // The trailing '/' is trimmed because GetDirectoryName of a path that ends in a
            // separator returns that same directory, and the loop would not climb.
            while (!Directory.Exists(Path.Combine(l_Directory, "stubs")))
            {
                l_Directory = Path.GetDirectoryName(l_Directory.TrimEnd('/'));
            }
            return l_Directory;
        }

        public void Dispose()
        {
            // Waiting for exit makes sure the process has released the database file before it is
            // deleted.
            i_Process.Kill();
            i_Process.WaitForExit();
            File.Delete(i_DbFile);
        }
    }

    /// <summary>
    /// The name here must match [Collection("SqlServer")], or xUnit would not supply the fixture to
    /// DbLayerTests.
    /// </summary>
    [CollectionDefinition("SqlServer")]
    public class SqlServerCollection : ICollectionFixture<SqlServerStandIn>
    {
    }
}
