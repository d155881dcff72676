/*
 * Order line record with product, price, tax and stock details, plus extra named values through
 * the inherited indexer. It has no list property, so ImportDataHelper.GetXml writes every public
 * property, sorted by name, under OrderItems after this item's OrderID. Only ItemType checks its
 * input.
 */
using System;


namespace PelriNia
{
    public class OrderItem : BaseObject
    {
        
        #region Variables

        private string    i_ProductCode                     = "";
        private string    i_Description                     = "";
        /// <summary>
        /// Quantity, Price and NetPrice are stored independently; nothing here computes NetPrice
        /// from the other two.
        /// </summary>
        private double    i_Quantity                        = 0;
        private double    i_Price                           = 0;
        private double    i_NetPrice                        = 0;
        /// <summary>
        /// Starts at 1, as does i_ItemType, so both are written in every item's XML unless changed;
        /// numeric zeros are written too, since only empty text is skipped.
        /// </summary>
        private int       i_TaxCode                         = 1;
        private string    i_NominalCode                     = "";
        private string    i_Comment1                        = "";
        private string    i_Comment2                        = "";
        private string    i_Location                        = "";
        private int       i_ItemType                        = 1;
        private double    i_Weight                          = 0;


        #endregion


        #region Properties


        public string ProductCode
        {
            
            get
            {
                return i_ProductCode;
            }

            set
            {
                i_ProductCode = value;
            }

        }


        public string Description
        {
            
            get
            {
                return i_Description;
            }

            set
            {
                i_Description = value;
            }

        }


        /// <summary>
        /// Accepts any double, including negative or fractional amounts.
        /// </summary>
        public double Quantity
        {
            
            get
            {
                return i_Quantity;
            }

            set
            {
                i_Quantity = value;
            }

        }


        public double Price
        {
            
            get
            {
                return i_Price;
            }

            set
            {
                i_Price = value;
            }

        }


        public double NetPrice
        {
            
            get
            {
                return i_NetPrice;
            }

            set
            {
                i_NetPrice = value;
            }

        }


        public int TaxCode
        {
            
            get
            {
                return i_TaxCode;
            }

            set
            {
                i_TaxCode = value;
            }

        }


        public string NominalCode
        {
            
            get
            {
                return i_NominalCode;
            }

            set
            {
                i_NominalCode = value;
            }

        }


        public string Comment1
        {
            
            get
            {
                return i_Comment1;
            }

            set
            {
                i_Comment1 = value;
            }

        }


        public string Comment2
        {
            
            get
            {
                return i_Comment2;
            }

            set
            {
                i_Comment2 = value;
            }

        }


        public string Location
        {

            get
            {
                return i_Location;
            }

            set
            {
                i_Location = value;
            }

        }

    
        public int ItemType
        {

            get
            {
                return i_ItemType;
            }

            set
            {

                // The single & evaluates all three comparisons, but the result is the same as with
                // &&: only 0, 1 and 2 get past.
                if(value != 0 & value != 1 & value != 2)
                {
                    // The message states what each of the three codes means; the stored value is
                    // unchanged when this throws.
                    throw new Exception(value + " is not a valid value for ItemType, it must be: 0 for Stock Item, 1 for Non-Stock or 2 for Service Item");
                }
                // Kept as the int, so the XML carries the number, for example 2, not a label.
                i_ItemType = value;

            }

        }


        /// <summary>
        /// Stored as given and written as its double text in the current culture, such as 1.5 or
        /// 1,5.
        /// </summary>
        public double Weight
        {
            
            get
            {
                return i_Weight;
            }
            

            set
            {
                i_Weight = value;
            }

        }


        #endregion

    }


}
