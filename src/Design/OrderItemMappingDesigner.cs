/*
 * Design-time support for OrderItemMapping controls. The designer swaps the control's
 * ImporterField entry in the property grid for one on the designer itself that carries
 * OrderItemMappingConverter. The converter offers the sorted names of the OrderItemFields enum as
 * suggestions while still letting any typed string through. Reads and writes through that entry
 * reach the control via the designer's ImporterField property.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Web.UI;
using System.Web.UI.Design;
using PelriNia;


namespace PelriNia.Design
{
	/// <summary>
	/// Summary description for OrderItemMappingDesigner.
	/// </summary>
    public class OrderItemMappingDesigner: System.Web.UI.Design.ControlDesigner
    {

        private OrderItemMapping i_TheControl;
		
        
        /// <summary>
        /// The cast comes first, so a component of any other type throws InvalidCastException
        /// before the base designer is set up; the field it fills is what ImporterField forwards
        /// to.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            i_TheControl = (OrderItemMapping)component;
            base.Initialize(component);

        }

        
        /// <summary>
        /// Forwards straight to the control; PreFilterProperties points the grid at this property
        /// by name, so it must stay public under this exact name.
        /// </summary>
        public string ImporterField
        {
            
            get
            {
                return i_TheControl.ImporterField;
            }

            set
            {
                i_TheControl.ImporterField = value;
            }

        }


        protected override void PreFilterProperties(IDictionary properties) 
        {

            base.PreFilterProperties(properties);
            PropertyDescriptor l_PropertyDescriptor = (PropertyDescriptor) properties["ImporterField"];

            if (l_PropertyDescriptor != null)
            {
                // Builds a descriptor for the same property name on the designer type, adding the
                // converter attribute; when the entry is absent nothing is replaced.
                l_PropertyDescriptor = TypeDescriptor.CreateProperty(GetType(), l_PropertyDescriptor, new Attribute[] {new TypeConverterAttribute(typeof(OrderItemMappingConverter))});
                properties["ImporterField"] = l_PropertyDescriptor;
            }

        }
        

    }


    public class OrderItemMappingConverter : TypeConverter
    {
        
        public OrderItemMappingConverter() : base()
        {


        }


        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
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

        
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            
            if (value == null)
            {
                return string.Empty;
            }
            else if (value.GetType() == typeof(string))
            {
                return value;
            }
            else
            {
                // Any source that is neither null nor a string ends here with a
                // NotSupportedException.
                throw base.GetConvertFromException(value);
            }

        }

        
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {

            // Create array of OrderItemFields names
            string[] l_OrderItemMappingArray = Enum.GetNames(typeof(OrderItemFields));

            // Sort the standard values
            Array.Sort(l_OrderItemMappingArray);

            // Return the available values
            return new StandardValuesCollection(l_OrderItemMappingArray);

        }

        
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {

            // False lets the user type a value that is not in the list, so ImporterField is not
            // limited to OrderItemFields names.
            return false;
        
        }

        
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {

            // The list is offered only for component instances; context is read directly, so a
            // null context raises NullReferenceException.
            if (context.Instance is IComponent)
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
