/*
 * Order-level BaseMapping, hidden from the toolbox and edited at design time through
 * OrderMappingDesigner.
 */
using System.Web.UI;
using System.Web.UI.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace PelriNia
{
	[ToolboxItem(false), Designer(typeof(PelriNia.Design.OrderMappingDesigner))]
	public class OrderMapping : BaseMapping
	{
		public OrderMapping() : base()
		{
		}
	}
}
