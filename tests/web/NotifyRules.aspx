<%@ Page Language="C#" %>
<script runat="server">
    // Every query key but OrderIDString and PaidOnly sets the Notification property of that name.
    void Page_Load(object sender, EventArgs e)
    {
        foreach (string l_Key in Request.QueryString)
        {
            System.Reflection.PropertyInfo l_Property = typeof(PelriNia.Notification).GetProperty(l_Key);
            if (l_Property != null)
            {
                l_Property.SetValue(Notify, Convert.ChangeType(Request.QueryString[l_Key], l_Property.PropertyType), null);
            }
        }
    }
    void Notify_PreNotification(object sender, PelriNia.PreNotificationEventArgs e)
    {
        if (Request["PaidOnly"] == "1")
        {
            e.CommandText += " AND Status = 'Paid'";
        }
    }
    void Notify_NotificationDone(object sender, EventArgs e)
    {
        PelriNia.DbLayer l_Db = new PelriNia.DbLayer("ShopDb");
        Response.Write("NotificationDone, exported: " + l_Db.ExecuteScalar("SELECT COUNT(*) FROM Orders WHERE Exported = 1"));
        l_Db.Close();
    }
</script>
<pel:Notification ID="Notify" runat="server" ConnectionString="ShopDb"
    TableName="Orders" OrderIdColumn="OrderID" OrdersExportFlag="Exported"
    OnPreNotification="Notify_PreNotification" OnNotificationDone="Notify_NotificationDone" />
