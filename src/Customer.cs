/*
 * Customer record with contact, address and billing details, its orders held in the inherited
 * list, and extra named values through the inherited indexer. ImportDataHelper.GetXml writes every
 * public property other than Orders as an element under Customers, sorted by name and skipping
 * empty strings. It then writes each order under Orders, tagged with this CustomerID. Adding a
 * public property here therefore adds an element to that output.
 */
using System.Collections;


namespace PelriNia
{
    /// <summary>
    /// Summary description for Customer.
    /// </summary>
    public class Customer : BaseObject
    {


        #region Variables


        private string            i_CustomerID                    = "";
        private string            i_CompanyName                   = "";
        private string            i_ContactName                   = "";
        private string            i_Address1                      = "";
        private string            i_Address2                      = "";
        private string            i_Town                          = "";
        private string            i_County                        = "";
        private string            i_PostCode                      = "";
        /// <summary>
        /// Defaults to "GB", so the CountryCode element is written for every customer unless it is
        /// cleared to an empty string.
        /// </summary>
        private string            i_CountryCode                   = "GB";
        private string            i_Telephone                     = "";
        private string            i_Fax                           = "";
        private string            i_EmailAddress                  = "";
        private string            i_VatNumber                     = "";
        /// <summary>
        /// Left at 0, this is still written as "0" in the XML, since only empty strings are skipped
        /// there; TermsAgreed is likewise written as "False" by default.
        /// </summary>
        private int               i_Currency                      = 0;
        private bool              i_TermsAgreed                   = false;


        #endregion


        #region Properties

        

        /// <summary>
        /// Another name for the inherited BaseItems list; AddOrder appends to it and GetXml reads
        /// it to build the Orders section.
        /// </summary>
        public ArrayList Orders
        {
            
            get
            {
                return BaseItems;
            }

            // Replaces the list object itself, so orders in the old list are no longer seen by
            // this customer; GetXml casts each element to Order, so the new list must hold only
            // Order objects.
            set
            {
                BaseItems = value;
            }

        }


        /// <summary>
        /// GetXml copies this value into each order's CustomerID element, which is how an order is
        /// tied to its customer in the output; an empty value gives its orders an empty CustomerID
        /// element.
        /// </summary>
        public string CustomerID
        {
            
            get
            {
                return i_CustomerID;
            }

            set
            {
                i_CustomerID = value;
            }

        }

        
        public string CompanyName
        {
            
            get
            {
                return i_CompanyName;
            }

            set
            {
                i_CompanyName = value;
            }

        }

    
        public string ContactName
        {
            
            get
            {
                return i_ContactName;
            }

            set
            {
                i_ContactName = value;
            }

        }


        public string Address1
        {
            
            get
            {
                return i_Address1;
            }

            set
            {
                i_Address1 = value;
            }

        }


        public string Address2
        {
            
            get
            {
                return i_Address2;
            }

            set
            {
                i_Address2 = value;
            }

        }


        public string Town
        {
            
            get
            {
                return i_Town;
            }

            set
            {
                i_Town = value;
            }

        }


        public string County
        {
            

            get
            {
                return i_County;
            }

            set
            {
                i_County = value;
            }

        }


        public string PostCode
        {
            
            get
            {
                return i_PostCode;
            }

            set
            {
                i_PostCode = value;
            }

        }


        public string CountryCode
        {
            
            get
            {
                return i_CountryCode;
            }

            set
            {
                i_CountryCode = value;
            }

        }


        public string Telephone
        {
            
            get
            {
                return i_Telephone;
            }

            set
            {
                i_Telephone = value;
            }

        }


        public string Fax
        {
            
            get
            {
                return i_Fax;
            }

            set
            {
                i_Fax = value;
            }

        }


        public string EmailAddress
        {
            
            get
            {
                return i_EmailAddress;
            }

            set
            {
                i_EmailAddress = value;
            }

        }


        public string VatNumber
        {
            
            get
            {
                return i_VatNumber;
            }

            set
            {
                i_VatNumber = value;
            }

        }

        
        public int Currency
        {
            
            get
            {
                return i_Currency;
            }

            set
            {
                i_Currency = value;
            }

        }

    
        public bool TermsAgreed
        {

            get
            {
                return i_TermsAgreed;
            }

            set
            {
                i_TermsAgreed = value;
            }

        }
        
        
        #endregion


        #region Methods


        /// <summary>
        /// Creates a blank order with the Order defaults, appends it to Orders and returns it for
        /// the caller to fill in; the order is part of the export as soon as this returns.
        /// </summary>
        public Order AddOrder()
        {

            Order NewOrder = new Order();
            Orders.Add(NewOrder);
            return NewOrder;

        }


        #endregion

    }


}
