/*
 * Lets the designer edit a mapping field as text while offering the names of CustomerFields as a
 * drop-down. Strings pass through unchanged, and the list is a suggestion rather than a limit.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace PelriNia.Design
{
    public class CustomerMappingConverter : TypeConverter
    {
        #region TypeConverter - CustomerMap

        public CustomerMappingConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Null becomes an empty string rather than an exception.
            if (value == null)
            {
                return string.Empty;
            }

            if (value.GetType() == typeof(string))
            {
                return value;
            }

            // The base helper raises NotSupportedException for any other type.
            throw base.GetConvertFromException(value);
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            string[] l_CustomerFieldNames = Enum.GetNames(typeof(CustomerFields));
            // Enum.GetNames orders the names by their underlying values, so this sort makes the
            // drop-down alphabetical.
            Array.Sort(l_CustomerFieldNames);
            return new TypeConverter.StandardValuesCollection(l_CustomerFieldNames);

        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Returning false lets the user type names that are not in the list.
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // The list is offered only when the edited instance is a component.
            if (context.Instance is System.ComponentModel.IComponent)
            {
                return true;
            }

            return false;
        }
    }
    #endregion
}
