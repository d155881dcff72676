<%@ Page Language="C#" %>
<%-- Answers with the paid, not yet exported orders of the channel named in the query string
     (Export.aspx?Channel=Web), their customers and items, as DsOrders XML. --%>
<pel:XmlGenerator ID="Export" runat="server" ConnectionString="ShopDb"
    CustomersDbTable="Customers" CustomersCustomerID="CustomerID"
    OrdersDbTable="Orders" OrdersCustomerID="CustomerID" OrdersOrderID="OrderID" OrdersExportFlag="Exported"
    OrderItemsDbTable="OrderItems" OrderItemsOrderID="OrderID">
  <Customers>
    <pel:CustomerMapping ImporterField="CompanyName" DataBaseField="Company" />
    <pel:CustomerMapping ImporterField="ContactName" DataBaseField="Contact" />
    <pel:CustomerMapping ImporterField="Address1" DataBaseField="Street" />
    <pel:CustomerMapping ImporterField="Address2" DataBaseField="[Town] [PostCode]" />
    <pel:CustomerMapping ImporterField="EmailAddress" DataBaseField="Email" />
    <pel:CustomerMapping ImporterField="Currency" Value="1" />
    <pel:CustomerMapping ImporterField="Newsletter" DataBaseField="Newsletter" />
  </Customers>
  <Orders>
    <pel:OrderMapping ImporterField="OrderDate" DataBaseField="OrderDate" />
    <pel:OrderMapping ImporterField="Carriage" DataBaseField="Shipping" />
    <pel:OrderMapping ImporterField="InsertAs" Value="Invoice" />
    <pel:OrderMapping ImporterField="PaymentRef" DataBaseField="WEB-[OrderID]" />
    <pel:OrderMapping ImporterField="SalesChannel" DataBaseField="Channel" />
  </Orders>
  <OrderItems>
    <pel:OrderItemMapping ImporterField="ProductCode" DataBaseField="Sku" />
    <pel:OrderItemMapping ImporterField="Description" DataBaseField="Title" />
    <pel:OrderItemMapping ImporterField="Quantity" DataBaseField="Qty" />
    <pel:OrderItemMapping ImporterField="Price" DataBaseField="UnitPrice" />
  </OrderItems>
  <SelectionFields>
    <pel:SelectionField DataBaseField="Status" FormFieldOrValue="Paid" />
    <pel:SelectionField DataBaseField="Channel" FormFieldOrValue="Channel" IsLiteralValue="false" />
  </SelectionFields>
</pel:XmlGenerator>
