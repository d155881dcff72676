/*
 * Designer for CustomerMapping that swaps the converter on its ImporterField property, so the
 * property grid shows the drop-down from CustomerMappingConverter. Initialize must run first,
 * because it stores the control that ImporterField reads and writes.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.UI.Design;
using System.ComponentModel;
using System.Collections;


namespace PelriNia.Design
{
    public class CustomerMappingDesigner : ControlDesigner
    {
        #region Component Custom Properties

        CustomerMapping i_TheControl;
        public override void Initialize(IComponent component)
        {
            i_TheControl = (CustomerMapping)component;
            base.Initialize(component);
        }


        public string ImporterField
        {
            get { return this.i_TheControl.ImporterField; }
            set { this.i_TheControl.ImporterField = value; }
        }


        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            // Only an existing descriptor is replaced; if the property is absent, nothing is
            // added.
            PropertyDescriptor pd = (PropertyDescriptor)properties["ImporterField"];
            if (pd != null)
            {
                // CreateProperty copies the descriptor with the extra converter attribute and
                // keeps its name and type.
                properties["ImporterField"] = TypeDescriptor.CreateProperty(this.GetType(), pd, new TypeConverterAttribute(typeof(CustomerMappingConverter)));
            }
        }
        #endregion



    }
}
