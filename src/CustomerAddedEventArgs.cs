/*
 * Event data pairing a Customer with a DataRow; both are plain references that any handler can
 * read or replace.
 */
using System;
using System.Data;


namespace PelriNia
{

    /// <summary>
    /// Summary description for CustomerAddedEventArgs.
    /// </summary>
    public class CustomerAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Leaves both values null; OrderAddedEventArgs goes through this constructor and then
        /// fills them in through the public setters.
        /// </summary>
        public CustomerAddedEventArgs() : base()
        {
        }

        /// <summary>
        /// Stores the given references as they are; null is accepted for either.
        /// </summary>
        public CustomerAddedEventArgs(Customer p_Customer, DataRow p_CustomerDataRow) : base()
        {
            i_Customer = p_Customer;
            i_CustomerDataRow = p_CustomerDataRow;
        }


        #region Properties

        private Customer i_Customer;
        public Customer Customer
        {
            get
            {
                return i_Customer;
            }
            set
            {
                i_Customer = value;
            }

        }


        private DataRow i_CustomerDataRow;
        public DataRow CustomerDataRow
        {
            get
            {
                return i_CustomerDataRow;
            }
            set
            {
                i_CustomerDataRow = value;
            }

        }


        #endregion


    }


}
