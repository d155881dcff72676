/*
 * Order record with contact, delivery, card and payment details, its items held in the inherited
 * list, and extra named values through the inherited indexer. Customer.AddOrder creates these.
 * ImportDataHelper.GetXml writes each one under Orders with its customer's CustomerID, followed by
 * every public property except Items, sorted by name. It then writes each item under OrderItems
 * with this OrderID. Only InsertAs checks its input; every other setter stores the value as given.
 */
using System;
using System.Collections;


namespace PelriNia
{

    public class Order : BaseObject
    {

        #region Variables


        /// <summary>
        /// GetXml copies this into each item's OrderID element; it is the only tie between an order
        /// and its items in the output.
        /// </summary>
        private string            i_OrderID                       = "";
        private string            i_ContactName                   = "";
        private string            i_DelContactName                = "";
        private string            i_DelAddress1                   = "";
        private string            i_DelAddress2                   = "";
        private string            i_DelTown                       = "";
        private string            i_DelCounty                     = "";
        private string            i_DelPostCode                   = "";
        private string            i_DelCountry                    = "";
        private string            i_CcNumber                      = "";
        private string            i_CcCardType                    = "";
        private string            i_CcIssueNo                     = "";
        private string            i_CcNameOnCard                  = "";
        private string            i_CcAuthCode                    = "";
        private string            i_CcValidFrom                   = "";
        private string            i_CcValidTo                     = "";
        /// <summary>
        /// Taken once, in local time, when the order is constructed; a DateTime never turns into
        /// empty text, so OrderDate is always written.
        /// </summary>
        private DateTime          i_OrderDate                     = DateTime.Now;
        /// <summary>
        /// Left at 0, Carriage is still written as "0"; CarriageTaxCode starts at 1 and Taxable at
        /// true, so all three appear in every order's output.
        /// </summary>
        private double            i_Carriage                      = 0;
        private int               i_CarriageTaxCode               = 1;
        private string            i_CarriageNominalCode           = "";
        private string            i_OrderTakenBy                  = "";
        private bool              i_Taxable                       = true;
        private string            i_CompanyName                   = "";
        private string            i_GlobalNominalCode             = "";
        private string            i_BankAccount                   = "";
        /// <summary>
        /// InvoiceSOPType is stored as given with no check, unlike InsertAs.
        /// </summary>
        private string            i_InvoiceSOPType                = "";
        private string            i_PaymentType                   = "";
        private string            i_DespatchDate                  = "";
        /// <summary>
        /// Starts empty, which the setter also accepts; this initial value does not pass through
        /// the setter.
        /// </summary>
        private string            i_InsertAs                      = "";
        private string            i_PaymentRef                    = "";


        #endregion


        #region Properties

        /// <summary>
        /// Another name for the inherited BaseItems list; AddOrderItem appends to it,
        /// OrderItem(int) reads from it and GetXml walks it for the OrderItems section.
        /// </summary>
        public ArrayList Items
        {
            get
            {
                return BaseItems;
            }

            // Swaps in a different list object; GetXml and OrderItem(int) cast each element to
            // OrderItem, so the list must hold only OrderItem objects.
            set
            {
                BaseItems = value;
            }

        }


        public string OrderID
        {

            get
            {
                return i_OrderID;
            }

            set
            {
                i_OrderID = value;
            }

        }


        /// <summary>
        /// Separate from the customer's ContactName; in the XML the two appear under different
        /// parent elements, as do the two CompanyName values.
        /// </summary>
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


        public string DelContactName
        {

            get
            {
                return i_DelContactName;
            }

            set
            {
                i_DelContactName = value;
            }

        }


        public string DelAddress1
        {

            get
            {
                return i_DelAddress1;
            }

            set
            {
                i_DelAddress1 = value;
            }

        }


        public string DelAddress2
        {

            get
            {
                return i_DelAddress2;
            }

            set
            {
                i_DelAddress2 = value;
            }

        }


        public string DelTown
        {

            get
            {
                return i_DelTown;
            }

            set
            {
                i_DelTown = value;
            }

        }


        public string DelCounty
        {

            get
            {
                return i_DelCounty;
            }

            set
            {
                i_DelCounty = value;
            }

        }


        public string DelPostCode
        {

            get
            {
                return i_DelPostCode;
            }

            set
            {
                i_DelPostCode = value;
            }

        }


        public string DelCountry
        {

            get
            {
                return i_DelCountry;
            }

            set
            {
                i_DelCountry = value;
            }

        }


        /// <summary>
        /// CcNumber and the other Cc values are stored and written to the XML as given, with no
        /// format check.
        /// </summary>
        public string CcNumber
        {

            get
            {
                return i_CcNumber;
            }

            set
            {
                i_CcNumber = value;
            }

        }


        public string CcCardType
        {

            get
            {
                return i_CcCardType;
            }

            set
            {
                i_CcCardType = value;
            }

        }


        public string CcIssueNo
        {

            get
            {
                return i_CcIssueNo;
            }

            set
            {
                i_CcIssueNo = value;
            }

        }


        public string CcNameOnCard
        {

            get
            {
                return i_CcNameOnCard;
            }

            set
            {
                i_CcNameOnCard = value;
            }

        }


        public string CcAuthCode
        {

            get
            {
                return i_CcAuthCode;
            }

            set
            {
                i_CcAuthCode = value;
            }

        }


        public string CcValidFrom
        {

            get
            {
                return i_CcValidFrom;
            }

            set
            {
                i_CcValidFrom = value;
            }

        }


        public string CcValidTo
        {

            get
            {
                return i_CcValidTo;
            }

            set
            {
                i_CcValidTo = value;
            }

        }


        /// <summary>
        /// The setter takes any value, including DateTime.MinValue, which is still written out.
        /// </summary>
        public DateTime OrderDate
        {

            get
            {
                return i_OrderDate;
            }

            set
            {
                i_OrderDate = value;
            }

        }


        public double Carriage
        {

            get
            {
                return i_Carriage;
            }

            set
            {
                i_Carriage = value;
            }

        }


        /// <summary>
        /// Takes any int; nothing here limits it the way OrderItem.ItemType is limited.
        /// </summary>
        public int CarriageTaxCode
        {

            get
            {
                return i_CarriageTaxCode;
            }

            set
            {
                i_CarriageTaxCode = value;
            }

        }


        public string CarriageNominalCode
        {

            get
            {
                return i_CarriageNominalCode;
            }

            set
            {
                i_CarriageNominalCode = value;
            }

        }


        public string OrderTakenBy
        {

            get
            {
                return i_OrderTakenBy;
            }

            set
            {
                i_OrderTakenBy = value;
            }

        }


        public bool Taxable
        {

            get
            {
                return i_Taxable;
            }

            set
            {
                i_Taxable = value;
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


        public string GlobalNominalCode
        {

            get
            {
                return i_GlobalNominalCode;
            }

            set
            {
                i_GlobalNominalCode = value;
            }

        }


        public string BankAccount
        {

            get
            {
                return i_BankAccount;
            }

            set
            {
                i_BankAccount = value;
            }

        }


        public string InvoiceSOPType
        {

            get
            {
                return i_InvoiceSOPType;
            }

            set
            {
                i_InvoiceSOPType = value;
            }

        }


        public string PaymentType
        {

            get
            {
                return i_PaymentType;
            }

            set
            {
                i_PaymentType = value;
            }

        }


        /// <summary>
        /// Kept as text, unlike OrderDate, so its format is whatever the caller supplies.
        /// </summary>
        public string DespatchDate
        {

            get
            {
                return i_DespatchDate;
            }

            set
            {
                i_DespatchDate = value;
            }

        }


        public string InsertAs
        {

            get
            {
                return i_InsertAs;
            }

            set
            {

                // The check is case-insensitive through ToUpper, so "invoice" or "Sop" pass; a
                // null value throws NullReferenceException here before any check.
                switch (value.ToUpper())
                {
                    case "":
                    case "INVOICE":
                    case "SOP":
                    case "POP":
                        break;

                    default:
                        // Anything else, such as "Credit", throws and leaves the old value in
                        // place.
                        throw new Exception(value + " is not a valid value for InsertAs, it must be an empty string or \"Invoice\", \"SOP\" or \"POP\"");
                }
                // Stores the value in its original casing, not the upper-cased form that was
                // checked.
                i_InsertAs = value;

            }

        }


        public string PaymentRef
        {

            get
            {
                return i_PaymentRef;
            }

            set
            {
                i_PaymentRef = value;
            }

        }


        #endregion

        #region Methods


        /// <summary>
        /// Creates an item with the OrderItem defaults, appends it to Items and returns it for the
        /// caller to fill in.
        /// </summary>
        public OrderItem AddOrderItem()
        {

            OrderItem l_OrderItem = new OrderItem();
            Items.Add(l_OrderItem);
            return l_OrderItem;

        }


        public OrderItem OrderItem(int Index)
        {

            // Index is zero-based; an index outside 0 to Items.Count - 1 throws
            // ArgumentOutOfRangeException from the list, and an element of another type throws
            // InvalidCastException.
            return (OrderItem)Items[Index];

        }


        #endregion
    }

}
