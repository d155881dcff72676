/*
 * Shared base for the customer, order and order item classes: a list that subclasses expose under
 * their own names, plus free-form named fields read and written through a string indexer.
 */
using System.Collections;


namespace PelriNia
{
    /// <summary>
    /// Summary description for BaseObject.
    /// </summary>
    public class BaseObject
    {
        #region Variables


        #endregion

        protected ArrayList BaseItems = new ArrayList();

        public Hashtable CustomFields = new Hashtable();

        public string this[string FieldName]
        {

            get
            {
                // A missing name reads as an empty string, so a caller cannot tell an unset field
                // from one set to "".
                if (CustomFields.ContainsKey(FieldName))
                {
                    return CustomFields[FieldName].ToString();
                }
                else
                {
                    return "";
                }
            }


            set
            {
                if (CustomFields.ContainsKey(FieldName))
                {
                    CustomFields[FieldName] = value;
                }
                else
                {
                    CustomFields.Add(FieldName, value);
                }

            }

        }

    }


}
