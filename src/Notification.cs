/*
 * ASP.NET control that, on each page load, marks orders in a database. It reads a comma-separated
 * list of order IDs from the request value OrderIDString. It then builds an UPDATE that sets the
 * OrdersExportFlag column to 1 in TableName for rows whose OrderIdColumn is in that list, and runs
 * it through DbLayer. PreNotification is raised after the connection opens and before the command
 * runs, handing listeners the live DbLayer so they can see the connection and change the command
 * text. NotificationDone follows once the command has run and the connection is closed.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Web.UI;


namespace PelriNia
{
    /// <summary>
    /// Wraps the DbLayer in use rather than copying from it, so a CommandText set here is the one
    /// executed; it is only meaningful during the PreNotification event, after which the layer is
    /// closed.
    /// </summary>
    public class PreNotificationEventArgs : System.EventArgs
    {

        private DbLayer i_DbLayer;


        public PreNotificationEventArgs(DbLayer p_DbLayer)
        {
            i_DbLayer = p_DbLayer;
        }


        #region Properties

        
        public IDbConnection Connection
        {
            
            get
            {
                return i_DbLayer.Connection;
            }

        }


        public string CommandText
        {
            
            get
            {
                return i_DbLayer.CommandText;
            }

            set
            {
                i_DbLayer.CommandText = value;
            }

        }

        #endregion

    }




    /// <summary>
    /// Summary description for Notification.
    /// </summary>
    [ToolboxData("<{0}:Notification runat=server></{0}:Notification>")]
    public class Notification : Control
    {

        public event PreNotificationEventHandler PreNotification;


        protected  virtual void OnPreNotification(PreNotificationEventArgs e)
        {

            if (PreNotification != null)
            {
                PreNotification(this, e);
            }

        }


        public event NotificationDoneEventHandler NotificationDone;


        protected virtual void OnNotificationDone(EventArgs e)
        {

            if (NotificationDone != null)
            {
                NotificationDone(this, e);
            }

        }


        /// <summary>
        /// Without an HTTP context the method returns before base.OnInit, so the Init event is not
        /// raised at design time.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {

            /// Skip when running in the designer
            if (Context == null)
            {
                return;
            }
            base.OnInit (e);

        }


        protected override void OnLoad(EventArgs e)
        {

            // Runs before base.OnLoad, so Load handlers attached to this control run after the
            // update, and an exception from the update stops the load.
            UpdateDatabase();
            base.OnLoad (e);

        }


        private void UpdateDatabase()
        {
            
            
            /// Check for necessary parameters
            if (TableName == "")
            {
                throw new Exception("TableName not defined");
            }
            if (OrderIdColumn == "")
            {
                throw new Exception("OrderIdColumn not defined");
            }
            if (OrdersExportFlag == "")
            {
                throw new Exception("OrdersExportFlag not defined");
            }
            
            
            /// Check whether the data can be used
            if (System.Web.HttpContext.Current.Request["OrderIDString"] == null)
            {
                CanUpdate = false;
            }
            else if (System.Web.HttpContext.Current.Request["OrderIDString"].Trim() == "")
            {
                CanUpdate = false;
            }


            /// Update the data
            if (CanUpdate)
            {
                
                
                /// Create SQL string with data
                string l_IdList = "";
                // Numeric mode keeps only tokens that parse as a signed decimal in the invariant
                // culture and drops the rest; for example, " 12, x, -3.5" gives 12,-3.5.
                if (OrderIdColumnIsNumeric == true)
                {
                    string[] l_IdArray = System.Web.HttpContext.Current.Request["OrderIDString"].Split(',');
                    ArrayList l_ValidIds = new ArrayList();
                    foreach (string l_Id in l_IdArray)
                    {
                        decimal l_Number;
                        if (Decimal.TryParse(l_Id.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out l_Number))
                        {
                            l_ValidIds.Add(l_Id.Trim());
                        }
                    }
                    // When no token survives, the method returns without opening a connection or
                    // raising either event.
                    if (l_ValidIds.Count == 0)
                    {
                        return;
                    }
                    l_IdList = String.Join(",", (string[])l_ValidIds.ToArray(typeof(string)));
                }
                else
                {
                    // Text mode doubles each single quote and quotes every token as given, without
                    // trimming; for example, A, O'B gives 'A',' O''B'.
                    string[] l_IdArray = System.Web.HttpContext.Current.Request["OrderIDString"].Replace("'", "''").Split(',');
                    l_IdList = "'" + String.Join("','", l_IdArray) + "'";
                }


                /// Set up DbLayer
                DbLayer l_DbLayer = new DbLayer(ConnectionString);
                l_DbLayer.Open();


                /// Make DataBase Updates
                l_DbLayer.CommandText = "UPDATE " + TableName + " SET " + OrdersExportFlag + " = 1 WHERE " + OrderIdColumn + " IN(" + l_IdList + ")";
                
                
                // Raising the event inside try means the connection is closed even when a handler
                // or the command throws; NotificationDone is then skipped.
                try
                {
                    /// Raise events
                    OnPreNotification(new PreNotificationEventArgs(l_DbLayer));
                
                
                    /// Execute
                    l_DbLayer.ExecuteNonQuery();
                }
                finally
                {
                    /// Release
                    l_DbLayer.Close();
                }


                /// Raise events
                OnNotificationDone(EventArgs.Empty);


            }

        }


        #region Properties

        private string i_ConnectionString = "";
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Data")]
        public string ConnectionString
        {

            get
            {
                return i_ConnectionString;
            }


            set
            {
                i_ConnectionString = value;
            }

        }


        private string i_TableName = "";
        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.DefaultValue("")]
        public string TableName
        {

            get
            {
                return i_TableName;
            }

            set
            {
                i_TableName = value;
            }

        }


        private string i_OrderIdColumn = "";
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Data")]
        public string OrderIdColumn
        {

            get
            {
                return i_OrderIdColumn;
            }

            set
            {
                i_OrderIdColumn = value;
            }

        }

    
        private string i_OrdersExportFlag = "";
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Data")]
        public string OrdersExportFlag
        {

            get
            {
                return i_OrdersExportFlag;
            }

            set
            {
                i_OrdersExportFlag = value;
            }

        }
        
    
        /// <summary>
        /// Starts true and is only ever set to false, in UpdateDatabase.
        /// </summary>
        private bool CanUpdate = true;


        private bool i_OrderIdColumnIsNumeric = true;
        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.DefaultValue(true)]
        public bool OrderIdColumnIsNumeric
        {

            get
            {
                return i_OrderIdColumnIsNumeric;
            }

            set
            {
                i_OrderIdColumnIsNumeric = value;
            }

        }


        #endregion

    }


}
