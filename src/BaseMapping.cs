/*
 * Holds one field mapping as a control that renders nothing of its own: an importer field name, a
 * database field name and an optional value, each kept as a plain string. The control keeps no ID,
 * and several inherited properties are hidden from the designer's property grid.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelriNia
{
    [ToolboxItem(false)]
    public class BaseMapping : Control
    {
        #region initialize
        public BaseMapping()
        {
            // This goes through the overridden ID setter, so base.ID ends up null.
            this.ID = null;
        }
        #endregion

        #region properties

        private string i_ImporterField;
        private string i_DataBaseField;
        private string i_Value = null;

        /// <summary>
        /// Bindable(true) lets data-binding expressions target this property, and Category groups
        /// it under Field Mapping in the property grid.
        /// </summary>
        [DefaultValue(null)]
        [Category("Field Mapping"), Bindable(true)]
        public string Value
        {
            get
            {
                return i_Value;
            }
            set
            {
                i_Value = value;
            }
        }

        [DefaultValue("")]
        [Category("Field Mapping"), Bindable(true)]
        public string ImporterField
        {
            get
            {
                return i_ImporterField;
            }
            set
            {
                i_ImporterField = value;
            }
        }

        [DefaultValue("")]
        [Category("Field Mapping"), Bindable(true)]
        public string DataBaseField
        {
            get
            {
                return i_DataBaseField;
            }
            set
            {
                i_DataBaseField = value;
            }
        }

        #endregion




        #region overriden
        /// <summary>
        /// Get returns null and set ignores the given value and clears base.ID instead, so whatever
        /// a page or designer assigns, this property reads back as null.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        public override string ID
        {
            get
            {
                return null;
            }
            set
            {
                base.ID = null;
            }
        }

        /// <summary>
        /// Overridden only to add Browsable(false), which hides it from the property grid; the
        /// behaviour is the base class's.
        /// </summary>
        [Browsable(false)]
        public override bool EnableViewState
        {
            get
            {
                return base.EnableViewState;
            }
            set
            {
                base.EnableViewState = value;
            }
        }

        [Browsable(false)]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }



        #endregion
    }
}
