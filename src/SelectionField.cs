/*
 * Declares one filter condition for XmlGenerator's order query: a database column, a comparison
 * operator, a DbType and either a literal value or a request key. It derives from Control so it
 * can be written and data-bound in markup; its ID is pinned to null, and EnableViewState and
 * Visible are hidden from the property grid.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Web.UI;

namespace PelriNia
{
	[ToolboxItem(false)]
	public class SelectionField : System.Web.UI.Control
	{
		string i_FormFieldOrValue;
		string i_DataBaseField;
		/// <summary>
		/// Defaults to true, so FormFieldOrValue is taken as the value itself unless markup sets
		/// this to false.
		/// </summary>
		bool	i_IsLiteralValue = true;
		System.Data.DbType i_DataType = DbType.String;
		FilterOperators i_FilterOperator = FilterOperators.Equals;

		public SelectionField()
			{this.ID = null;}
		[ DefaultValue(null),
		  Browsable(false)]
		public override string ID
		{
			// Reads as null and stores null whatever is assigned.
			get  { return null;}
			set {base.ID = null;}
		}
		[Category("Field Mapping"),
		  Bindable(true), 
		  DefaultValue("")]
		public string FormFieldOrValue
		{
			// Holds a request key when IsLiteralValue is false, otherwise the literal filter
			// value.
			get {	return i_FormFieldOrValue;}
			set { i_FormFieldOrValue = value; }
		}
		[Category("Field Mapping"),
		  Bindable(true), 
		  DefaultValue(true)]
		public bool IsLiteralValue
		{
			get {	return i_IsLiteralValue;}
			set { i_IsLiteralValue = value; }
		}
		[Category("Field Mapping"),
		  Bindable(true), 
		  DefaultValue(DbType.String)]
		public System.Data.DbType DataType
		{
			get {	return i_DataType;}
			set { i_DataType = value; }
		}
		[Category("Field Mapping"),
		  Bindable(true), 
		  DefaultValue("")]
		public string DataBaseField
		{
			get {	return i_DataBaseField;}
			set { i_DataBaseField = value; }
		}
		[Category("Field Mapping"),
		  Bindable(true), 
		  DefaultValue(FilterOperators.Equals)]
		public FilterOperators FilterOperator
		{
			get {	return i_FilterOperator;}
			set { i_FilterOperator = value; }
		}
		[Browsable(false)]
		public override bool EnableViewState 
		{ 
			get{return base.EnableViewState;}
			set{base.EnableViewState = value;}
		}
		[Browsable(false)] 
		public override bool Visible
		{
			get{return base.Visible;}
			set{base.Visible = value;}
		}
	}
}
