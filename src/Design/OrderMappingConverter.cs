/*
 * Type converter that offers the OrderFields enum names, sorted, as suggestions for a string
 * property while still allowing any typed text. Strings pass through unchanged, null becomes an
 * empty string, and other source types are rejected.
 */
using System;
using System.ComponentModel;

namespace PelriNia.Design
{
	public class OrderMappingConverter : TypeConverter
	{
		public OrderMappingConverter()
		{
		}

		//returns true if can convert                 
		public override bool CanConvertFrom (ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		//performs the actual conversion
		public override object ConvertFrom (ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			// A null value yields an empty string instead of an exception.
			if (value == null) {return string.Empty;}
			if (value.GetType() == typeof(string))
			{
				return value;
			}
			else
			{
				throw base.GetConvertFromException (value);
			}
		}

		//returns a collection of standard values 
		public override TypeConverter.StandardValuesCollection GetStandardValues (ITypeDescriptorContext context)
		{
			string[] MyOrderFieldsArray = System.Enum.GetNames(typeof(OrderFields));
			// Sorted so the drop-down is alphabetical rather than in enum declaration order.
			System.Array.Sort(MyOrderFieldsArray);
			return new TypeConverter.StandardValuesCollection(MyOrderFieldsArray);
		}

		//indicates this is not an exclusive list
		public override bool GetStandardValuesExclusive (ITypeDescriptorContext context)
		{
			// False lets the grid accept text outside the enum names.
			return false;
		}

		//indicates we support the list
		public override bool GetStandardValuesSupported (ITypeDescriptorContext context)
		{
			// The list is offered only when the edited object is a component.
			if (context.Instance is System.ComponentModel.IComponent)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
