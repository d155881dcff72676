/*
 * Collects customers, each with orders and order items, and turns them into one XML document.
 * GetXml walks the Customers list three times: first a Customers element per customer, then an
 * Orders element per order tagged with its customer's CustomerID, then an OrderItems element per
 * item tagged with its order's OrderID. Parents therefore always precede children, and the links
 * rest only on those ID values. Within each element, public properties come sorted by name,
 * followed by the object's custom fields; Save writes the same text to a file.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Reflection;


namespace PelriNia
{
    /// <summary>
    /// Summary description for ImportDataHelper.
    /// </summary>
    public class ImportDataHelper
    {
        #region Properties

        private ArrayList i_Customers = new ArrayList();
        /// <summary>
        /// Returns the live list; AddCustomer and GetXml both work on it, and GetXml casts every
        /// element to Customer.
        /// </summary>
        public ArrayList Customers
        {
            get
            {
                return i_Customers;
            }
        }


        #endregion


        #region Methods
        
        
        /// <summary>
        /// Appends a blank Customer and returns it for the caller to fill in.
        /// </summary>
        public Customer AddCustomer()
        {

            Customer NewCustomer = new Customer();
            Customers.Add(NewCustomer);

            return NewCustomer;          

        }
        
        
        public string GetImportData()
        {
            return GetXml();
        }


        public string GetXml()
        {
            
            StringBuilder l_StringBuilder = new StringBuilder();

            l_StringBuilder.Append("<?xml version=\"1.0\" standalone=\"yes\"?>\n");
            l_StringBuilder.Append("<DsOrders xmlns=\"http://www.tempuri.org/DsOrderInfo.xsd\">\n");

            
            // Customers
            foreach (Customer l_Customer in Customers)
            {
                
                // Set up properties
                l_StringBuilder.Append("\t<Customers>\n");
                // Sort() with no arguments orders the descriptors by name, so elements appear in
                // name order, for example Address1 before CompanyName before CustomerID.
                PropertyDescriptorCollection l_PropertyDescriptors = TypeDescriptor.GetProperties(l_Customer).Sort();
                
                // Create nodes for each property
                foreach(PropertyDescriptor l_PropertyDescriptor in l_PropertyDescriptors)
                {
                    // Orders holds a list rather than a value; its orders are written in the
                    // second pass instead.
                    if(l_PropertyDescriptor.Name != "Orders")
                    {
                        PropertyInfo l_PropertyInfo = typeof(Customer).GetProperty(l_PropertyDescriptor.Name);
                        // The value's ToString decides the text, so a bool becomes True or False
                        // and DateTime and double follow the current culture; a null property
                        // value throws here.
                        string l_Value = l_PropertyInfo.GetValue(l_Customer, null).ToString();
                        // Only empty text is skipped: 0, False and a default date are all still
                        // written.
                        if(l_Value != "")
                        {
                            l_StringBuilder.Append("\t\t<" + l_PropertyDescriptor.Name + ">" + Escape(l_Value) + "</" + l_PropertyDescriptor.Name + ">\n");
                        }
                    }
                }
                
                // Add custom field nodes
                if(l_Customer.CustomFields.Count > 0)
                {
                    // Hashtable order is unspecified, so custom field elements may come out in any
                    // order; keys are used as element names as given, and only the values go
                    // through Escape.
                    foreach(DictionaryEntry d in l_Customer.CustomFields)
                    {
                        if(d.Value.ToString() != "")
                        {
                            l_StringBuilder.Append("\t\t<" + d.Key + ">" + Escape(d.Value.ToString()) + "</" + d.Key + ">\n");
                        }
                    }
                }
                
                // Close tag
                l_StringBuilder.Append("\t</Customers>\n");
            
            }


            // Orders
            foreach (Customer l_Customer in Customers)
            {

                foreach (Order l_Order in l_Customer.Orders)
                {
                    
                    // Set up properties
                    l_StringBuilder.Append("\t<Orders>\n");
                    // The parent link is written first, ahead of the sorted properties.
                    l_StringBuilder.Append("\t\t<CustomerID>" + Escape(l_Customer.CustomerID) + "</CustomerID>\n");
                    PropertyDescriptorCollection l_PropertyDescriptors = TypeDescriptor.GetProperties(l_Order).Sort();
                    
                    // Create nodes for each property
                    foreach(PropertyDescriptor l_PropertyDescriptor in l_PropertyDescriptors)
                    {
                        // Items is skipped here and covered by the third pass.
                        if(l_PropertyDescriptor.Name != "Items")
                        {
                            PropertyInfo l_PropertyInfo = typeof(Order).GetProperty(l_PropertyDescriptor.Name);
                            string l_Value = l_PropertyInfo.GetValue(l_Order, null).ToString();
                            if(l_Value != "")
                            {
                                l_StringBuilder.Append("\t\t<" + l_PropertyDescriptor.Name + ">" + Escape(l_Value) + "</" + l_PropertyDescriptor.Name + ">\n");
                            }
                        }
                    }
                    
                    // Add custom field nodes
                    if(l_Order.CustomFields.Count > 0)
                    {
                        foreach(DictionaryEntry d in l_Order.CustomFields)
                        {
                            if(d.Value.ToString() != "")
                            {
                                l_StringBuilder.Append("\t\t<" + d.Key + ">" + Escape(d.Value.ToString()) + "</" + d.Key + ">\n");
                            }
                        }
                    }
                    
                    // Close tag
                    l_StringBuilder.Append("\t</Orders>\n");
                }
            
            }


            // OrderItems
            foreach (Customer l_Customer in Customers)
            {

                foreach (Order l_Order in l_Customer.Orders)
                {

                    foreach (OrderItem l_OrderItem in l_Order.Items)
                    {

                        // Set up properties
                        l_StringBuilder.Append("\t<OrderItems>\n");
                        // Ties the item to its order through OrderID; an order with an empty
                        // OrderID gives its items an empty link too.
                        l_StringBuilder.Append("\t\t<OrderID>" + Escape(l_Order.OrderID) + "</OrderID>\n");
                        PropertyDescriptorCollection l_PropertyDescriptors = TypeDescriptor.GetProperties(l_OrderItem).Sort();
                        
                        // Create nodes for each property
                        foreach(PropertyDescriptor l_PropertyDescriptor in l_PropertyDescriptors)
                        {
                            // Unlike the earlier passes, no property is skipped here, since
                            // OrderItem exposes no list.
                            PropertyInfo l_PropertyInfo = typeof(OrderItem).GetProperty(l_PropertyDescriptor.Name);
                            string l_Value = l_PropertyInfo.GetValue(l_OrderItem, null).ToString();
                            if(l_Value != "")
                            {
                                l_StringBuilder.Append("\t\t<" + l_PropertyDescriptor.Name + ">" + Escape(l_Value) + "</" + l_PropertyDescriptor.Name + ">\n");
                            }
                        }

                        // Add custom field nodes
                        if(l_OrderItem.CustomFields.Count > 0)
                        {
                            foreach(DictionaryEntry d in l_OrderItem.CustomFields)
                            {
                                if(d.Value.ToString() != "")
                                {
                                    l_StringBuilder.Append("\t\t<" + d.Key + ">" + Escape(d.Value.ToString()) + "</" + d.Key + ">\n");
                                }
                            }
                        }

                        // Close tag
                        l_StringBuilder.Append("\t</OrderItems>\n");
                    }
                }

            }

            
            // Closing tag
            l_StringBuilder.Append("</DsOrders>");
            
            return l_StringBuilder.ToString();

        }


        /// <summary>
        /// The text of an element: &, < and > escaped.
        /// </summary>
        private static string Escape(string p_Value)
        {
            // The & must be replaced first; doing it last would turn the &lt; just produced into
            // &amp;lt;. For example, a<b&c becomes a&lt;b&amp;c.
            return p_Value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }


        public void Save(string Path)
        {

            // File.CreateText creates or overwrites the file and writes UTF-8; the finally block
            // closes it even when building the XML throws.
            TextWriter l_TextWriter = File.CreateText(Path);
            try
            {
                l_TextWriter.Write(GetImportData());
            }
            finally
            {
                l_TextWriter.Close();
            }

        }


        #endregion
    
    }


}
