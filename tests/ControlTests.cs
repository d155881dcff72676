using System.IO;
using System.Text.RegularExpressions;
using PelriNia;
using Xunit;

namespace PelriNia.Tests
{
    /// <summary>
    /// The export and notify pages as ASP.NET runs them (see ShopSite), over example/shop.sql,
    /// which each test loads afresh: orders 101 (Web), 102 (Phone), 104 (Web, Pending) and
    /// 105 (Web) are not yet exported, 103 (Web) is.
    /// </summary>
    [Collection("SqlServer")]
    public class ControlTests
    {
        /// <summary>
        /// Static, so the site is built once, by the first test to run, and then shared by every
        /// later test in this class. Only the data is reloaded for each test.
        /// </summary>
        private static ShopSite s_Site;
        private readonly string i_ConnectionString;

        public ControlTests(SqlServerStandIn p_Server)
        {
            i_ConnectionString = p_Server.ConnectionString;
            new DbLayer(i_ConnectionString).ExecuteNonQuery(File.ReadAllText(Path.Combine(SqlServerStandIn.Root, "example", "shop.sql")));
            s_Site = s_Site ?? ShopSite.Create(i_ConnectionString);
        }

        private static string[] Values(string p_Xml, string p_Element)
        {
            // Only elements with no attributes and no child elements match. Their text is returned
            // as it stands, so entities such as &amp; stay escaped.
            MatchCollection l_Matches = Regex.Matches(p_Xml, "<" + p_Element + ">([^<]*)</" + p_Element + ">");
            string[] l_Values = new string[l_Matches.Count];
            for (int i = 0; i < l_Values.Length; i++)
            {
                l_Values[i] = l_Matches[i].Groups[1].Value;
            }
            return l_Values;
        }

        private string Exported()
        {
            DbLayer l_Db = new DbLayer(i_ConnectionString);
            l_Db.CommandText = "SELECT OrderID FROM Orders WHERE Exported = 1 ORDER BY OrderID";
            // Gives the flagged order ids joined by commas, for example "101,103,105".
            return string.Join(",", l_Db.GetArray("OrderID", "").ToArray());
        }

        [Fact]
        public void ExportPageAnswersWithTheUnexportedOrdersAsXml()
        {
            string l_Xml = s_Site.Get("Export.aspx", "Channel=Web");
            Assert.StartsWith("<?xml version=\"1.0\" standalone=\"yes\"?>\n<DsOrders", l_Xml);
            Assert.EndsWith("</DsOrders>", l_Xml);
            // Paid (the literal field) and Web (from the request): 104 is pending, 102 is by phone.
            Assert.Equal(new[] { "1", "3", "1", "3" }, Values(l_Xml, "CustomerID"));
            Assert.Equal(new[] { "101", "105", "101", "101", "105" }, Values(l_Xml, "OrderID"));
            Assert.Equal(new[] { "Smith &amp; Sons", "Green Cafe" }, Values(l_Xml, "CompanyName"));
            Assert.Equal(new[] { "TEA-01", "MUG-02", "CUP-03" }, Values(l_Xml, "ProductCode"));
            Assert.Equal(new[] { "2", "1", "1" }, Values(l_Xml, "Quantity"));
        }

        [Fact]
        public void ExportMappingsGiveTemplatesConstantsInsertAsAndCustomFields()
        {
            string l_Xml = s_Site.Get("Export.aspx", "Channel=Web");
            Assert.Equal(new[] { "Leeds LS1 2AB", "Hull HU1 4EF" }, Values(l_Xml, "Address2"));
            Assert.Equal(new[] { "WEB-101", "WEB-105" }, Values(l_Xml, "PaymentRef"));
            Assert.Equal(new[] { "1", "1" }, Values(l_Xml, "Currency"));
            // The InsertAs property, among the sorted properties, not a custom field after them.
            Assert.Equal(2, Regex.Matches(l_Xml, "<InsertAs>Invoice</InsertAs>\n\t\t<OrderDate>").Count);
            Assert.Equal(new[] { "Yes" }, Values(l_Xml, "Newsletter"));
            Assert.Equal(new[] { "Web", "Web" }, Values(l_Xml, "SalesChannel"));
        }

        [Fact]
        public void ExportWithoutTheRequestKeyFails()
        {
            string l_Page = s_Site.Get("Export.aspx", "");
            Assert.DoesNotContain("<DsOrders", l_Page);
            Assert.Contains("Form/QueryString parameter &quot;Channel&quot; not present!", l_Page);
        }

        [Fact]
        public void ExportEventsReachThePageWithTheirRows()
        {
            // The page's PreSelectRecords handler turns its literal Web field into Phone; a literal
            // date, with a space and punctuation, is order 102's too.
            string l_Xml = s_Site.Get("ExportEvents.aspx", "");
            Assert.Equal(new[] { "bob@brown.example", "2/York/Paid", "102/Phone/TEA-01" }, Values(l_Xml, "Seen"));
        }

        [Fact]
        public void NotifyPageFlagsTheListedOrders()
        {
            Assert.Equal("103", Exported());
            s_Site.Get("Notify.aspx", "OrderIDString=101,%20105");
            Assert.Equal("101,103,105", Exported());
            // Both Web orders that were exportable are now flagged, and 104 is pending, so the
            // export lists no order.
            Assert.DoesNotContain("<OrderID>", s_Site.Get("Export.aspx", "Channel=Web"));
        }

        [Fact]
        public void NotifyDropsNonNumericIdsAndQuotesTextIds()
        {
            // abc and "102 OR 1=1" are dropped rather than run, so only 101 gets flagged.
            s_Site.Get("NotifyRules.aspx", "OrderIDString=abc,101,102%20OR%201=1");
            Assert.Equal("101,103", Exported());
            // With a text column, O'Neil matches no channel and Phone flags 102. Both are sent
            // quoted.
            s_Site.Get("NotifyRules.aspx", "OrderIdColumn=Channel&OrderIdColumnIsNumeric=false&OrderIDString=O'Neil,Phone");
            Assert.Equal("101,102,103", Exported());
        }

        [Fact]
        public void NotifyWithoutIdsUpdatesNothing()
        {
            Assert.DoesNotContain("NotificationDone", s_Site.Get("NotifyRules.aspx", "OrderIDString=%20"));
            Assert.DoesNotContain("NotificationDone", s_Site.Get("NotifyRules.aspx", ""));
            Assert.Equal("103", Exported());
        }

        [Theory]
        [InlineData("TableName")]
        [InlineData("OrderIdColumn")]
        [InlineData("OrdersExportFlag")]
        public void NotifyWithoutAPropertyThrows(string p_Property)
        {
            // An empty value for the property gives the page's error, and no order is flagged.
            Assert.Contains(p_Property + " not defined", s_Site.Get("NotifyRules.aspx", p_Property + "=&OrderIDString=101"));
            Assert.Equal("103", Exported());
        }

        [Fact]
        public void NotifyRunsThePreNotificationCommandTextThenRaisesNotificationDone()
        {
            string l_Page = s_Site.Get("NotifyRules.aspx", "PaidOnly=1&OrderIDString=101,104");
            // 104 is pending, so PaidOnly leaves it unflagged even though it was listed.
            Assert.Equal("101,103", Exported());
            Assert.Contains("NotificationDone, exported: 2", l_Page);
        }
    }
}
