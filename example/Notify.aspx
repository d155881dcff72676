<%@ Page Language="C#" %>
<%-- Flags the orders listed in OrderIDString (Notify.aspx?OrderIDString=101,105) as exported. --%>
<pel:Notification ID="Notify" runat="server" ConnectionString="ShopDb"
    TableName="Orders" OrderIdColumn="OrderID" OrdersExportFlag="Exported" />
OK
