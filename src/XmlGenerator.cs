/*
 * Page control that, on load, exports unexported orders as the whole HTTP response. It first
 * data-binds its nested customer, order and order-item mappings and selection fields unless
 * binding already happened. It then builds one WHERE clause from the export flag and the selection
 * fields and uses it in three queries over the configured tables. The rows are linked by two
 * DataSet relations and walked customer, then order, then item; each object is filled through its
 * mapping collection and announced by an event before its children are built. The helper's text
 * output replaces the response, which is then ended.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.ComponentModel;

namespace PelriNia
{

	[
	 ParseChildren(true),
	 PersistChildren(false),
	 ToolboxData("<{0}:XmlGenerator runat=server></{0}:XmlGenerator>")
	]
	public class XmlGenerator : System.Web.UI.Control
	{
		/// <summary>
		/// Filled from inner markup, because ParseChildren(true) maps child elements to these
		/// properties; GetImportData applies every entry to every row of the matching level.
		/// </summary>
		CustomerMappings i_Customers = new CustomerMappings();
		OrderMappings i_Orders = new OrderMappings();
		OrderItemMappings i_OrderItems = new OrderItemMappings();
		SelectionFields i_SelectionFields = new SelectionFields();

		/// <summary>
		/// These names are inserted verbatim into the SQL text, and the key columns also name
		/// DataSet columns and relation keys, so they must be set before load.
		/// </summary>
		string i_CustomersDbTable = "";
		string i_OrdersDbTable = "";
		string i_OrderItemsDbTable = "";
		string i_CustomersCustomerID = "";
		string i_OrdersCustomerID = "";
		string i_OrdersOrderID = "";
		string i_OrderItemsOrderID = "";
		string i_OrdersExportFlag = "";
		string i_ConnectionString = "";
		//for checking binding
		bool BindingDone = false;

		#region Event Stuff
		public event CustomerAddedEventHandler CustomerAdded;
		/// <summary>
		/// Each On* method raises its event only when a handler is attached; handlers run
		/// synchronously inside GetImportData after an object's mappings are applied and before any
		/// child objects are added.
		/// </summary>
		protected virtual void OnCustomerAdded(CustomerAddedEventArgs e)
		{
			if (CustomerAdded != null) 
				CustomerAdded(this, e);
		}
		public event OrderAddedEventHandler OrderAdded;
		protected virtual void OnOrderAdded(OrderAddedEventArgs e)
		{
			if (OrderAdded != null) 
				OrderAdded(this, e);
		}
		public event OrderItemAddedEventHandler OrderItemAdded;
		protected virtual void OnOrderItemAdded(OrderItemAddedEventArgs e)
		{
			if (OrderItemAdded != null) 
				OrderItemAdded(this, e);
		}
		public event EventHandler PreSelectRecords;
		/// <summary>
		/// Raised once per export, before the WHERE clause is built.
		/// </summary>
		protected virtual void OnPreSelectRecords(EventArgs e)
		{
			if (PreSelectRecords != null) 
				PreSelectRecords(this, e);
		}
		#endregion

		protected override void OnInit(EventArgs e)
		{
			// check we're in a web context
			if (this.Context == null)
			{
				// Returning before base.OnInit means no Init event is raised and no DataBinding
				// handler is attached outside a request, such as at design time.
				return;
			}
			// add the databinding handler
			this.DataBinding += new System.EventHandler(this.Control_DataBinding);

			//pass things through to the base control
			base.OnInit(e);
		}
		//perform the required actions on load
		protected override void OnLoad(System.EventArgs e)
		{
			// check we're in a web context
			if (this.Context != null)
			{
				// BindingDone is set only by Control_DataBinding, so this binds the nested items
				// once when the page has not already data-bound this control, letting their
				// binding expressions fill values before GetImportData reads them.
				if (this.BindingDone == false)
				{this.DataBind();}
				// Response.End at the close of GetImportData aborts the request thread, so
				// base.OnLoad below is not reached after a completed export.
				GetImportData();
			}

			//pass event up to the base class
			base.OnLoad(e);
		}

		private string GetOperator(SelectionField F)
		{
			// Values outside the five listed operators fall back to "=".
			switch (F.FilterOperator)
			{
				case FilterOperators.Equals: return "=";
				case FilterOperators.MoreThan: return ">";
				case FilterOperators.LessThan: return "<";
				case FilterOperators.MoreThanOrEquals: return ">=";
				case FilterOperators.LessThanOrEquals: return "<=";
				default: return "=";
			}
		}
		private void GetImportData()
		{
			//fill a dataset with customers, orders and orderitems
			DataSet MyDataSet = new DataSet();
			DbLayer MyDbLayer = new DbLayer(this.ConnectionString);
			// The DbLayer already holds ConnectionString, so a handler changing it has no effect
			// on this export, while changes to the table, column or SelectionFields settings still
			// apply.
			OnPreSelectRecords(EventArgs.Empty);
			// Only orders whose flag column equals 0 are selected, and each selection field adds
			// an AND condition; with no selection fields and a flag column named Flag, the clause
			// is just " WHERE Flag=0".
			string SqlWhereClause = " WHERE " + this.OrdersExportFlag + "=0";
			int i;
			for (i=0; i < this.SelectionFields.Count; i++)
			{
				SelectionField F = this.SelectionFields[i];
				if (F.IsLiteralValue == false)
				{
					// The request indexer looks through query string, form, cookies and server
					// variables; a missing key stops the whole export with an exception instead of
					// dropping the condition.
					if (Context.Request[F.FormFieldOrValue] != null)
					{
						// The parameter is named after the field's place in SelectionFields, so any
						// key, or two fields with the same key, give valid and distinct names.
						SqlWhereClause += " AND [" + F.DataBaseField + "] " + GetOperator(F) + " @SelectionField" + i;
						MyDbLayer.AddParameter("@SelectionField" + i, Context.Request[F.FormFieldOrValue], F.DataType);
					}
					else
					{
						throw new System.Exception("Form/QueryString parameter \"" + F.FormFieldOrValue + "\" not present!");
					}
				}
				else
				{
					// Example: with i = 1, DataBaseField Status, LessThan and literal 5, this
					// appends " AND [Status] < @SelectionField1" and binds 5 with the field's
					// DbType.
					SqlWhereClause += " AND [" + F.DataBaseField + "] " + GetOperator(F) + " @SelectionField" + i;
					MyDbLayer.AddParameter("@SelectionField" + i, F.FormFieldOrValue, F.DataType);
				}
			}

			// All three queries share the clause and its parameters: customers and order items are
			// restricted by IN subqueries over the selected orders, so the three tables describe
			// one order set.
			MyDbLayer.CommandText = "SELECT * FROM " + this.CustomersDbTable + " WHERE " + this.CustomersCustomerID +
				" IN(SELECT " + this.OrdersCustomerID + " FROM " + this.OrdersDbTable + SqlWhereClause + ")";
			MyDbLayer.Fill(MyDataSet, "Customers");
			MyDbLayer.CommandText = "SELECT * FROM " + this.OrdersDbTable + SqlWhereClause;
			MyDbLayer.Fill(MyDataSet, "Orders");
			MyDbLayer.CommandText = "SELECT * FROM " + this.OrderItemsDbTable + " WHERE " + this.OrderItemsOrderID +
				" IN(SELECT " + this.OrdersOrderID + " FROM " + this.OrdersDbTable + SqlWhereClause + ")";
			MyDbLayer.Fill(MyDataSet, "OrderItems");
			MyDbLayer.Close();

			// With createConstraints false, orders whose customer ID matches no customer row do
			// not throw here; they are never reached, since the walk below starts from customer
			// rows.
			MyDataSet.Relations.Add("CustToOrders", MyDataSet.Tables["Customers"].Columns[this.CustomersCustomerID],
				MyDataSet.Tables["Orders"].Columns[this.OrdersCustomerID], false);
			MyDataSet.Relations.Add("OrderToOrderItems", MyDataSet.Tables["Orders"].Columns[this.OrdersOrderID],
				MyDataSet.Tables["OrderItems"].Columns[this.OrderItemsOrderID], false);
			
			ImportDataHelper MyImportDataHelper = new ImportDataHelper();
			System.Data.DataTable CustomerDataTable = MyDataSet.Tables["Customers"];
			System.Data.DataTable OrderDataTable = MyDataSet.Tables["Orders"];
			System.Data.DataTable OrderItemDataTable = MyDataSet.Tables["OrderItems"];

			//parse the customers
			foreach (System.Data.DataRow dr in CustomerDataTable.Rows)
			{
				//add a new customer to the importdata object
				Customer NewCustomer = MyImportDataHelper.AddCustomer();
				//set the customer id based on the databaseID
				NewCustomer.CustomerID = dr[this.CustomersCustomerID].ToString();

				//go through the customer mappings and add data from each column
				foreach (CustomerMapping CustMap in this.Customers)
				{
					// A non-null Value is a constant written to every customer; otherwise
					// DataBaseField supplies the data from the row.
					if (CustMap.Value == null)
					{
						// A "[" marks a template in which each [ColumnName] is replaced by that
						// column's text in this row. Example: "[Town] [PostCode]" with Town North
						// and PostCode AB1 becomes "North AB1", while bracketed names that are not
						// columns stay as typed.
						if (CustMap.DataBaseField.IndexOf("[") > -1)
						{
							//parse field
							string NewVal = CustMap.DataBaseField;
							foreach (DataColumn MyColumn in CustomerDataTable.Columns)
							{
								NewVal = NewVal.Replace("[" + MyColumn.ColumnName + "]", dr[MyColumn.ColumnName].ToString());
							}
							SetProperty(NewCustomer, CustMap.ImporterField, NewVal);
						}
						else
						{
							// The raw column object is passed so SetProperty's Convert calls see
							// the database type; a name that is not a column throws from the
							// DataRow indexer.
							SetProperty(NewCustomer, CustMap.ImporterField, dr[CustMap.DataBaseField]);
						}
					}
					else
					{
						SetProperty(NewCustomer, CustMap.ImporterField, CustMap.Value);
					}
				}
				// Raised after the customer's mappings, so a handler sees the mapped values and
				// can adjust them before orders are added.
				OnCustomerAdded(new CustomerAddedEventArgs(NewCustomer, dr));

				//get ordersfor this customer
				foreach (System.Data.DataRow dr2 in dr.GetChildRows("CustToOrders"))
				{
					//add a new order to the new customer
					Order NewOrder = NewCustomer.AddOrder();
					//set the order id based on the databaseID
					NewOrder.OrderID = dr2[this.OrdersOrderID].ToString();

					//go through the order mappings and add data from each column
					foreach (OrderMapping OrderMap in this.Orders)
					{
						// Same three-way choice as for customers, against the order row; since
						// OrderID was set from the row first, a mapping targeting orderid replaces
						// it.
						if (OrderMap.Value == null)
						{
							if (OrderMap.DataBaseField.IndexOf("[") > -1)
							{
								//parse field
								string NewVal = OrderMap.DataBaseField;
								// Template substitution here uses the Orders table's columns.
								foreach (DataColumn MyColumn in OrderDataTable.Columns)
								{
									NewVal = NewVal.Replace("[" + MyColumn.ColumnName + "]", dr2[MyColumn.ColumnName].ToString());
								}
								SetProperty(NewOrder, OrderMap.ImporterField, NewVal);
							}
							else
							{
								SetProperty(NewOrder, OrderMap.ImporterField, dr2[OrderMap.DataBaseField]);
							}
						}
						else
						{
							SetProperty(NewOrder, OrderMap.ImporterField, OrderMap.Value);
						}
					}
					// The args carry the parent customer and its row alongside the new order and
					// its row.
					OnOrderAdded(new OrderAddedEventArgs(NewCustomer, dr, NewOrder, dr2));

					//get orderitems
					foreach (System.Data.DataRow dr3 in	dr2.GetChildRows("OrderToOrderItems"))
					{
						//add a new orderitem to this order
						OrderItem NewOrderItem = NewOrder.AddOrderItem();

						//go through the orderitem mappings and add data from each column
						foreach (OrderItemMapping OrderItemMap in this.OrderItems)
						{
							// Order items get no ID from the row; their mappings alone fill them.
							if (OrderItemMap.Value == null)
							{
								if (OrderItemMap.DataBaseField.IndexOf("[") > -1)
								{
									//parse field
									string NewVal = OrderItemMap.DataBaseField;
									foreach (DataColumn MyColumn in OrderItemDataTable.Columns)
									{
										NewVal = NewVal.Replace("[" + MyColumn.ColumnName + "]", dr3[MyColumn.ColumnName].ToString());
									}
									SetProperty(NewOrderItem, OrderItemMap.ImporterField, NewVal);
								}
								else
								{
									SetProperty(NewOrderItem, OrderItemMap.ImporterField, dr3[OrderItemMap.DataBaseField]);
								}
							}
							else
							{
								SetProperty(NewOrderItem, OrderItemMap.ImporterField, OrderItemMap.Value);
							}
						}
						// Raised after the item's mappings, with the whole customer, order and
						// item chain and their rows.
						OnOrderItemAdded(new OrderItemAddedEventArgs(NewCustomer, dr, NewOrder, dr2, NewOrderItem, dr3));
					}
				}
			}
			// Any content already buffered is discarded, so the response holds only the helper's
			// output.
			Context.Response.ClearContent();
			Context.Response.Write(MyImportDataHelper.GetImportData());
			Context.Response.End();
		}

		//converts the passed in value to the type of property passed in and sets it in the object passed in
		private void SetProperty(Customer NewCustomer, string Prop, object Value)
		{
			// ImporterField matches case-insensitively through ToLower, and names outside the
			// cases go to the Customer indexer as text. A DBNull column gives an empty string in
			// the text cases, but Convert.ToInt32 and Convert.ToBoolean throw InvalidCastException
			// on DBNull.
			switch (Prop.ToLower())
			{
				case "customerid":
					NewCustomer.CustomerID = Value.ToString();
					break;
				case "companyname":
					NewCustomer.CompanyName = Value.ToString();
					break;
				case "contactname":
					NewCustomer.ContactName = Value.ToString();
					break;
				case "address1":
					NewCustomer.Address1 = Value.ToString();
					break;
				case "address2":
					NewCustomer.Address2 = Value.ToString();
					break;
				case "town":
					NewCustomer.Town = Value.ToString();
					break;
				case "county":
					NewCustomer.County = Value.ToString();
					break;
				case "postcode":
					NewCustomer.PostCode = Value.ToString();
					break;
				case "countrycode":
					NewCustomer.CountryCode = Value.ToString();
					break;
				case "telephone":
					NewCustomer.Telephone = Value.ToString();
					break;
				case "fax":
					NewCustomer.Fax = Value.ToString();
					break;
				case "emailaddress":
					NewCustomer.EmailAddress = Value.ToString();
					break;
				case "vatnumber":
					NewCustomer.VatNumber = Value.ToString();
					break;
				case "currency":
					// A double is rounded to the nearest even integer, so 2.5 becomes 2; strings
					// are parsed with the current culture.
					NewCustomer.Currency = Convert.ToInt32(Value);
					break;
				case "termsagreed":
					// Numbers map to false only for zero; strings must be "True" or "False" in any
					// case, so the string "1" throws FormatException.
					NewCustomer.TermsAgreed = Convert.ToBoolean(Value);
					break;
				default:
					NewCustomer[Prop] = Value.ToString();
					break;
			}
		}

		//converts the passed in value to the type of property passed in and sets it in the object passed in
		private void SetProperty(Order NewOrder, string Prop, object Value)
		{
			// Same dispatch for orders: only OrderDate, Carriage, CarriageTaxCode and Taxable are
			// converted, and every other listed field, DespatchDate included, is stored as text.
			switch (Prop.ToLower())
			{
				case "orderid":
					NewOrder.OrderID = Value.ToString();
					break;
				case "contactname":
					NewOrder.ContactName = Value.ToString();
					break;
				case "delcontactname":
					NewOrder.DelContactName = Value.ToString();
					break;
				case "deladdress1":
					NewOrder.DelAddress1 = Value.ToString();
					break;
				case "deladdress2":
					NewOrder.DelAddress2 = Value.ToString();
					break;
				case "deltown":
					NewOrder.DelTown = Value.ToString();
					break;
				case "delcounty":
					NewOrder.DelCounty = Value.ToString();
					break;
				case "delpostcode":
					NewOrder.DelPostCode = Value.ToString();
					break;
				case "delcountry":
					NewOrder.DelCountry = Value.ToString();
					break;
				case "ccnumber":
					NewOrder.CcNumber = Value.ToString();
					break;
				case "cccardtype":
					NewOrder.CcCardType = Value.ToString();
					break;
				case "ccissueno":
					NewOrder.CcIssueNo = Value.ToString();
					break;
				case "ccnameoncard":
					NewOrder.CcNameOnCard = Value.ToString();
					break;
				case "ccauthcode":
					NewOrder.CcAuthCode = Value.ToString();
					break;
				case "ccvalidfrom":
					NewOrder.CcValidFrom = Value.ToString();
					break;
				case "ccvalidto":
					NewOrder.CcValidTo = Value.ToString();
					break;
				case "orderdate":
					// A DateTime column passes through; a string, such as a template result, is
					// parsed with the current culture's date format.
					NewOrder.OrderDate = Convert.ToDateTime(Value);
					break;
				case "carriage":
					NewOrder.Carriage = Convert.ToDouble(Value);
					break;
				case "carriagetaxcode":
					NewOrder.CarriageTaxCode = Convert.ToInt32(Value);
					break;
				case "carriagenominalcode":
					NewOrder.CarriageNominalCode = Value.ToString();
					break;
				case "ordertakenby":
					NewOrder.OrderTakenBy = Value.ToString();
					break;
				case "companyname":
					NewOrder.CompanyName = Value.ToString();
					break;
				case "taxable":
					NewOrder.Taxable = Convert.ToBoolean(Value);
					break;
				case "globalnominalcode":
					NewOrder.GlobalNominalCode = Value.ToString();
					break;
				case "bankaccount":
					NewOrder.BankAccount = Value.ToString();
					break;
				case "invoicesoptype":
					NewOrder.InvoiceSOPType = Value.ToString();
					break;
				case "paymenttype":
					NewOrder.PaymentType = Value.ToString();
					break;
				case "despatchdate":
					NewOrder.DespatchDate = Value.ToString();
					break;
				case "insertas":
					NewOrder.InsertAs = Value.ToString();
					break;
				case "paymentref":
					NewOrder.PaymentRef = Value.ToString();
					break;
				default:
					NewOrder[Prop] = Value.ToString();
					break;
			}
		}

		//converts the passed in value to the type of property passed in and sets it in the object passed in
		private void SetProperty(OrderItem Item, string Prop, object Value)
		{
			// Same dispatch for items: Quantity, Price, NetPrice and Weight become doubles,
			// TaxCode and ItemType become integers, and unlisted names go to the OrderItem indexer
			// as text.
			switch (Prop.ToLower())
			{
				case "productcode":
					Item.ProductCode = Value.ToString();
					break;
				case "description":
					Item.Description = Value.ToString();
					break;
				case "quantity":
					Item.Quantity = Convert.ToDouble(Value);
					break;
				case "price":
					Item.Price = Convert.ToDouble(Value);
					break;
				case "netprice":
					Item.NetPrice = Convert.ToDouble(Value);
					break;
				case "nominalcode":
					Item.NominalCode = Value.ToString();
					break;
				case "taxcode":
					Item.TaxCode = Convert.ToInt32(Value);
					break;
				case "weight":
					Item.Weight = Convert.ToDouble(Value);
					break;
				case "itemtype":
					Item.ItemType = Convert.ToInt32(Value);
					break;
				case "location":
					Item.Location = Value.ToString();
					break;
				default:
					Item[Prop] = Value.ToString();
					break;
			}
		}

		/// <summary>
		/// Each mapping and selection field joins Controls only while its own DataBind runs and is
		/// then removed, so it sits in the control tree for binding but is not kept as a rendered
		/// child.
		/// </summary>
		private void Control_DataBinding(object sender, System.EventArgs e)
		{
			//bind the nested databound controls
			int i;

			for (i=0; i < this.Customers.Count; ++i)
			{
				CustomerMapping o = this.Customers[i];
				Controls.Add(o);
				o.DataBind();
				Controls.Remove(o);
			}

			for (i=0; i < this.Orders.Count; ++i)
			{
				OrderMapping o = this.Orders[i];
				Controls.Add(o);
				o.DataBind();
				Controls.Remove(o);
			}

			for (i=0; i < this.OrderItems.Count; ++i)
			{
				OrderItemMapping o = this.OrderItems[i];
				Controls.Add(o);
				o.DataBind();
				Controls.Remove(o);
			}

			for (i=0; i < this.SelectionFields.Count; ++i)
			{
				SelectionField o = this.SelectionFields[i];

				Controls.Add(o);
				o.DataBind();
				Controls.Remove(o);
			}

			// Set here so OnLoad does not bind again.
			this.BindingDone = true;
		}

		#region properties
		/// <summary>
		/// Get-only: markup items are added to the existing collection, and MergableProperty(false)
		/// hides it when several controls are selected in the grid.
		/// </summary>
		[DefaultValue(null),Category("Field Mapping"),MergableProperty(false),PersistenceMode(PersistenceMode.InnerProperty)]
			public CustomerMappings Customers
		{
			get {return this.i_Customers;}
		}
		[DefaultValue(null),Category("Field Mapping"),MergableProperty(false),PersistenceMode(PersistenceMode.InnerProperty)]
		public OrderMappings Orders
		{
			get {return this.i_Orders;}
		}
		[DefaultValue(null),Category("Field Mapping"),MergableProperty(false),PersistenceMode(PersistenceMode.InnerProperty)]
		public OrderItemMappings OrderItems
		{
			get {return this.i_OrderItems;}
		}
		[DefaultValue(null),Category("Field Mapping"),MergableProperty(false),PersistenceMode(PersistenceMode.InnerProperty)]
		public SelectionFields SelectionFields
		{
			get {return this.i_SelectionFields;}
		}
		[Category("Data"),
		 DefaultValue("")]
		public string CustomersDbTable
		{
			get { return this.i_CustomersDbTable;}
			set { this.i_CustomersDbTable = value;}
		}
		[Category("Data"),
		DefaultValue("")]
		public string OrdersDbTable
		{
			get { return this.i_OrdersDbTable;}
			set { this.i_OrdersDbTable = value;}
		}
		[Category("Data"),
		DefaultValue("")]
		public string OrderItemsDbTable
		{
			get { return this.i_OrderItemsDbTable;}
			set { this.i_OrderItemsDbTable = value;}
		}
		/// <summary>
		/// Also names the DataSet column read for each Customer's CustomerID and the parent key of
		/// the CustToOrders relation.
		/// </summary>
		[Category("Data"),
		 DefaultValue("")]
		public string CustomersCustomerID
		{
			get { return this.i_CustomersCustomerID;}
			set { this.i_CustomersCustomerID = value;}
		}
		[Category("Data"),
		DefaultValue("")]
		public string OrdersCustomerID
		{
			get { return this.i_OrdersCustomerID;}
			set { this.i_OrdersCustomerID = value;}
		}
		/// <summary>
		/// Used as the subquery column for order items, the column read into each Order's OrderID,
		/// and the parent key of OrderToOrderItems.
		/// </summary>
		[Category("Data"),
		DefaultValue("")]
		public string OrdersOrderID
		{
			get { return this.i_OrdersOrderID;}
			set { this.i_OrdersOrderID = value;}
		}
		[Category("Data"),
		DefaultValue("")]
		public string OrderItemsOrderID
		{
			get { return this.i_OrderItemsOrderID;}
			set { this.i_OrderItemsOrderID = value;}
		}
		/// <summary>
		/// Column compared with 0 to choose the orders to export.
		/// </summary>
		[Category("Data"),
		DefaultValue("")]
		public string OrdersExportFlag
		{
			get { return this.i_OrdersExportFlag;}
			set { this.i_OrdersExportFlag = value;}
		}
		/// <summary>
		/// Read once per export, when GetImportData creates its DbLayer.
		/// </summary>
		[Category("Data"),
		DefaultValue("")]
		public string ConnectionString
		{
			get { return this.i_ConnectionString;}
			set { this.i_ConnectionString= value;}
		}
		#endregion

	}
}
