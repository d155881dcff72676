/*
 * Event data that adds an Order and its DataRow to the customer pair inherited from
 * CustomerAddedEventArgs.
 */
using System.Data;


namespace PelriNia
{
    /// <summary>
    /// Summary description for OrderAddedEventArgs.
    /// </summary>
    public class OrderAddedEventArgs : CustomerAddedEventArgs
    {
        /// <summary>
        /// Leaves all four values null; OrderItemAddedEventArgs starts from here.
        /// </summary>
        public OrderAddedEventArgs() : base()
        {

        }


        /// <summary>
        /// No base call is written, so the parameterless base constructor runs first and the
        /// customer values are then set through the inherited properties.
        /// </summary>
        public OrderAddedEventArgs(Customer p_Customer, DataRow p_CustomerDataRow, Order p_Order, DataRow p_OrderDataRow) 
        {
            this.Customer               = p_Customer;
            this.CustomerDataRow        = p_CustomerDataRow;
            i_Order                     = p_Order;
            i_OrderDataRow              = p_OrderDataRow;
        }


        #region Properties

        private Order i_Order;
        public Order Order
        {
            get
            {
                return i_Order;
            }
            set
            {
                i_Order = value;
            }

        }


        private DataRow i_OrderDataRow;
        public DataRow OrderDataRow
        {
            get
            {
                return i_OrderDataRow;
            }
            set
            {
                i_OrderDataRow = value;
            }

        }


        #endregion


    }


}
