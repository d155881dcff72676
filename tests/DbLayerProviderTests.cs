/*
 * Checks how DbLayer picks SqlServer or Odbc from a connection string and which connection class
 * it then builds. It also checks that a string naming neither kind throws, and that a string equal
 * to an app setting key is swapped for that setting's value before the provider is chosen.
 */
using System;
using System.Data.Odbc;
using System.Data.SqlClient;
using PelriNia;
using Xunit;

namespace PelriNia.Tests
{
    // Never creates an OleDb connection: Mono's OleDb throws, even from its finalizer.
    public class DbLayerProviderTests
    {
        /// <summary>
        /// In these rows, strings built on Data Source expect SqlServer, and strings with
        /// Provider=MSDASQL, Driver or Dsn expect Odbc.
        /// </summary>
        [Theory]
        [InlineData(@"Data Source=.\SQLEXPRESS;Database=Shop", DataBaseTypes.SqlServer)]
        [InlineData("Data Source=db1;Initial Catalog=Shop", DataBaseTypes.SqlServer)]
        [InlineData("Provider=MSDASQL;Dsn=shop", DataBaseTypes.Odbc)]
        [InlineData("Driver={SQLite3};Database=shop.db", DataBaseTypes.Odbc)]
        [InlineData("Dsn=shop", DataBaseTypes.Odbc)]
        public void PicksTheProviderFromTheConnectionString(string p_ConnectionString, DataBaseTypes p_Expected)
        {
            DbLayer l_DbLayer = new DbLayer(p_ConnectionString);
            Assert.Equal(p_Expected, l_DbLayer.DataBaseType);
            // Only SqlServer expects a SqlConnection; every other row here expects an
            // OdbcConnection.
            Assert.IsType(p_Expected == DataBaseTypes.SqlServer ? typeof(SqlConnection) : typeof(OdbcConnection), l_DbLayer.Connection);
            Assert.Equal(p_ConnectionString, l_DbLayer.ConnectionString);
        }

        [Fact]
        public void AStringThatNamesNoProviderThrows()
        {
            // Server= with Database= matches none of the forms above. Assert.Throws requires the
            // exact type, so construction must fail with a plain Exception and not a subclass of
            // it.
            Exception l_Error = Assert.Throws<Exception>(() => new DbLayer("Server=db1;Database=Shop"));
            Assert.Contains("Could not automaticly resolve the DataBaseType", l_Error.Message);
        }

        /// <summary>
        /// The keys ShopDb and OdbcShop must exist in the test configuration with these values. The
        /// provider then follows from the value, so "OdbcShop" gives Odbc because its value is a
        /// Dsn string.
        /// </summary>
        [Theory]
        [InlineData("ShopDb", @"Data Source=.\SQLEXPRESS;Initial Catalog=Shop", DataBaseTypes.SqlServer)]
        [InlineData("OdbcShop", "Dsn=shop", DataBaseTypes.Odbc)]
        public void AnAppSettingKeyIsReplacedByItsValue(string p_Key, string p_Value, DataBaseTypes p_Expected)
        {
            DbLayer l_DbLayer = new DbLayer(p_Key);
            Assert.Equal(p_Value, l_DbLayer.ConnectionString);
            Assert.Equal(p_Expected, l_DbLayer.DataBaseType);
        }
    }
}
