/*
 * Event data that adds an OrderItem and its DataRow to the customer and order values inherited
 * from OrderAddedEventArgs.
 */
using System.Data;


namespace PelriNia
{
    public class OrderItemAddedEventArgs : OrderAddedEventArgs
    {
        /// <summary>
        /// Chains to the parameterless base constructors, then fills the four inherited values
        /// through their public setters, so all six are set once this returns; this class has no
        /// parameterless constructor.
        /// </summary>
        public OrderItemAddedEventArgs(Customer p_Customer, DataRow p_CustomerDataRow, Order p_Order, DataRow p_OrderDataRow, OrderItem p_OrderItem, DataRow p_OrderItemDataRow) : base()
        {
            this.Customer                   = p_Customer;
            this.CustomerDataRow            = p_CustomerDataRow;
            this.Order                      = p_Order;
            this.OrderDataRow               = p_OrderDataRow;
            // Null is accepted for any of the six arguments.
            i_OrderItem                     = p_OrderItem;
            i_OrderItemDataRow              = p_OrderItemDataRow;
        }


        #region Properties

        private OrderItem i_OrderItem;
        public OrderItem OrderItem
        {

            get
            {
                return i_OrderItem;
            }

            set
            {
                i_OrderItem = value;
            }

        }


        private DataRow i_OrderItemDataRow;
        public DataRow OrderItemDataRow
        {
            
            get
            {
                return i_OrderItemDataRow;
            }

            set
            {
                i_OrderItemDataRow = value;
            }

        }

        #endregion


    }

}
