/*
 * A field mapping that adds nothing to BaseMapping except being edited through
 * CustomerMappingDesigner.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelriNia
{
    [ToolboxItem(false)]
    [Designer("PelriNia.Design.CustomerMappingDesigner,PelriNia")]
    public class CustomerMapping : BaseMapping
    {
        #region initialize
        public CustomerMapping()
        {
        }
        #endregion

    }
}
