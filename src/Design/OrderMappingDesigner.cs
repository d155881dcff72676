/*
 * Design-time designer for OrderMapping that swaps the ImporterField property descriptor for one
 * carrying OrderMappingConverter, giving that property an order-field drop-down in the grid.
 */
using System.Web.UI; 
using System.Web.UI.Design; 
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace PelriNia.Design
{
	public class OrderMappingDesigner : System.Web.UI.Design.ControlDesigner
	{
		private OrderMapping i_TheControl;
		/// <summary>
		/// Override the Initialize method.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			// Must run before ImporterField is used, since both of its accessors go through
			// i_TheControl.
			i_TheControl = (OrderMapping)component;
			base.Initialize(component);
		}

		public string ImporterField
		{
			get {return i_TheControl.ImporterField;}
			set {i_TheControl.ImporterField = value;}
		}

		//attaches the order field converter to the ImporterField property
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties (properties);
			PropertyDescriptor myPropertyDescriptor;
			myPropertyDescriptor = (PropertyDescriptor)properties["ImporterField"];
			if (myPropertyDescriptor != null)
			{
				// The new descriptor belongs to the designer type, so the grid edits the
				// designer's ImporterField, which forwards to the control.
				properties["ImporterField"] = TypeDescriptor.CreateProperty(this.GetType(),	myPropertyDescriptor, new TypeConverterAttribute(typeof(OrderMappingConverter)));
			}
		}
	}
}
