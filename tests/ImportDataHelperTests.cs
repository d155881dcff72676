/*
 * Builds a customer, order and item tree through ImportDataHelper and checks the XML text it
 * produces. The checks cover the DsOrders root and its namespace, customers written before orders
 * before items, and each child carrying its parent's ID. Unset fields and empty extras are left
 * out, known fields get defaults, indexer fields follow the known ones, and text is escaped.
 * GetImportData and Save give the same text. A second test checks which values InsertAs and
 * ItemType accept.
 */
using System;
using System.IO;
using PelriNia;
using Xunit;

namespace PelriNia.Tests
{
    public class ImportDataHelperTests
    {
        [Fact]
        public void CustomersOrdersAndItemsGiveTheDsOrdersXml()
        {
            ImportDataHelper l_Helper = new ImportDataHelper();
            // Children are created from their parents, which is how the order gets CustomerID C1
            // and the item gets OrderID O1 without either being set.
            Customer l_Customer = l_Helper.AddCustomer();
            l_Customer.CustomerID = "C1";
            l_Customer.CompanyName = "Smith & Sons";
            // The indexer adds a field outside the known properties. It is written as an element
            // of that name after the known ones, which is why Loyalty comes just before
            // </Customers>.
            l_Customer["Loyalty"] = "Gold";
            // An empty value leaves its element out of the output.
            l_Customer["Empty"] = "";
            Order l_Order = l_Customer.AddOrder();
            l_Order.OrderID = "O1";
            l_Order.OrderDate = new DateTime(2024, 5, 1);
            l_Order["Channel"] = "Web";
            OrderItem l_Item = l_Order.AddOrderItem();
            l_Item.ProductCode = "P1";
            l_Item.Description = "Mug <large>";
            l_Item.Quantity = 2;
            l_Item["Colour"] = "Red";

            string l_Xml = l_Helper.GetXml();

            // Lines end in \n and nesting uses tabs, so the expected text must match both exactly.
            Assert.StartsWith("<?xml version=\"1.0\" standalone=\"yes\"?>\n<DsOrders xmlns=\"http://www.tempuri.org/DsOrderInfo.xsd\">\n\t<Customers>\n", l_Xml);
            Assert.EndsWith("</DsOrders>", l_Xml);
            int l_Customers = l_Xml.IndexOf("<Customers>"), l_Orders = l_Xml.IndexOf("<Orders>"), l_Items = l_Xml.IndexOf("<OrderItems>");
            Assert.True(l_Customers < l_Orders && l_Orders < l_Items);
            // CountryCode GB and Currency 0 appear although neither was set. The substring limits
            // the check to the customer part.
            Assert.Contains("\t\t<CompanyName>Smith &amp; Sons</CompanyName>\n\t\t<CountryCode>GB</CountryCode>\n\t\t<Currency>0</Currency>\n", l_Xml.Substring(0, l_Orders));
            Assert.Contains("\t\t<Loyalty>Gold</Loyalty>\n\t</Customers>", l_Xml);
            Assert.DoesNotContain("<Empty>", l_Xml);
            // Address1 was never set and is written nowhere.
            Assert.DoesNotContain("<Address1>", l_Xml);
            Assert.Contains("\t<Orders>\n\t\t<CustomerID>C1</CustomerID>\n", l_Xml);
            Assert.Contains("<Channel>Web</Channel>\n\t</Orders>", l_Xml);
            Assert.Contains("\t<OrderItems>\n\t\t<OrderID>O1</OrderID>\n", l_Xml);
            Assert.Contains("<ProductCode>P1</ProductCode>", l_Xml.Substring(l_Items));
            Assert.Contains("<Description>Mug &lt;large&gt;</Description>", l_Xml);
            Assert.Contains("<Quantity>2</Quantity>", l_Xml.Substring(l_Items));
            Assert.Contains("<Colour>Red</Colour>\n\t</OrderItems>", l_Xml);
            // GetImportData returns the same text as GetXml.
            Assert.Equal(l_Xml, l_Helper.GetImportData());

            string l_Path = Path.GetTempFileName();
            l_Helper.Save(l_Path);
            // Save writes exactly that text to the file.
            Assert.Equal(l_Xml, File.ReadAllText(l_Path));
            File.Delete(l_Path);
        }

        [Fact]
        public void InsertAsAndItemTypeTakeOnlyTheirKnownValues()
        {
            Order l_Order = new Order();
            // Lower-case "invoice" and the empty string are accepted, while "Quote" is rejected
            // with a plain Exception.
            l_Order.InsertAs = "invoice";
            l_Order.InsertAs = "";
            Assert.Throws<Exception>(() => l_Order.InsertAs = "Quote");
            // 3 and -1 are rejected, while 0 and 2 are accepted below.
            Assert.Throws<Exception>(() => new OrderItem().ItemType = 3);
            Assert.Throws<Exception>(() => new OrderItem().ItemType = -1);
            OrderItem l_Item = new OrderItem();
            l_Item.ItemType = 0;
            l_Item.ItemType = 2;
        }
    }
}
