<%@ Page Language="C#" %>
<script runat="server">
    // The handlers leave what they were handed in custom fields, which come out in the XML.
    void Export_PreSelectRecords(object sender, EventArgs e)
    {
        Export.SelectionFields.FindByDataBaseField("Channel").FormFieldOrValue = "Phone";
    }
    void Export_CustomerAdded(object sender, PelriNia.CustomerAddedEventArgs e)
    {
        e.Customer["Seen"] = e.CustomerDataRow["Email"].ToString();
    }
    void Export_OrderAdded(object sender, PelriNia.OrderAddedEventArgs e)
    {
        e.Order["Seen"] = e.Customer.CustomerID + "/" + e.CustomerDataRow["Town"] + "/" + e.OrderDataRow["Status"];
    }
    void Export_OrderItemAdded(object sender, PelriNia.OrderItemAddedEventArgs e)
    {
        e.OrderItem["Seen"] = e.Order.OrderID + "/" + e.OrderDataRow["Channel"] + "/" + e.OrderItemDataRow["Sku"];
    }
</script>
<pel:XmlGenerator ID="Export" runat="server" ConnectionString="ShopDb"
    CustomersDbTable="Customers" CustomersCustomerID="CustomerID"
    OrdersDbTable="Orders" OrdersCustomerID="CustomerID" OrdersOrderID="OrderID" OrdersExportFlag="Exported"
    OrderItemsDbTable="OrderItems" OrderItemsOrderID="OrderID"
    OnPreSelectRecords="Export_PreSelectRecords" OnCustomerAdded="Export_CustomerAdded"
    OnOrderAdded="Export_OrderAdded" OnOrderItemAdded="Export_OrderItemAdded">
  <SelectionFields>
    <pel:SelectionField DataBaseField="Channel" FormFieldOrValue="Web" />
    <pel:SelectionField DataBaseField="OrderDate" FormFieldOrValue="2024-05-02 11:00:00" />
  </SelectionFields>
</pel:XmlGenerator>
