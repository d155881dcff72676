using System;
using System.Web;
using System.Collections;
using System.ComponentModel;


/// <summary>
/// Five process-wide lookup tables declared outside the PelriNia namespace, so they are reached as
/// SharedTables.TableN. Nothing here creates them; each field stays null until some other code
/// assigns it, and reading one before that throws NullReferenceException.
/// </summary>
internal class SharedTables
{
    /// <summary>
    /// Hashtable allows one writer alongside many readers without locking, but two threads writing
    /// at once must synchronise, for example through Hashtable.Synchronized or a lock on SyncRoot.
    /// </summary>
    internal static Hashtable Table1;
    internal static Hashtable Table2;
    internal static Hashtable Table3;
    internal static Hashtable Table4;
    internal static Hashtable Table5;
}

namespace PelriNia
{
/// <summary>
/// Values run without gaps from 0 to 14, giving 15 members. If a value is stored or used as an
/// index, renumbering or inserting a member changes the meaning of existing data, so new members
/// belong at the end with the next free number.
/// </summary>
public enum CustomerFields 
	{
		/// <summary>Represents the Address1 database field.</summary>
		Address1 = 0,
		/// <summary>Represents the Address2 database field.</summary>
		Address2 = 1,
		/// <summary>Represents the CompanyName database field.</summary>
		CompanyName = 2,
		/// <summary>Represents the ContactName database field.</summary>
		ContactName = 3,
		/// <summary>Represents the CountryCode database field.</summary>
		CountryCode = 4,
		/// <summary>Represents the County database field.</summary>
		County = 5,
		/// <summary>Represents the CustomerID database field.</summary>
        CustomerID = 6,
		/// <summary>Represents the EmailAddress database field.</summary>
		EmailAddress = 7,
		/// <summary>Represents the Fax database field.</summary>
		Fax = 8,
		/// <summary>Represents the PostCode database field.</summary>
		PostCode = 9,
		/// <summary>Represents the Telephone database field.</summary>
        Telephone = 10,
		/// <summary>Represents the Town database field.</summary>
        Town = 11,
		/// <summary>Represents the VatNumber database field.</summary>
        VatNumber = 12,
		/// <summary>Represents the Currency database field.</summary>
        Currency = 13,
		/// <summary>Represents the TermsAgreed database field.</summary>
        TermsAgreed = 14
	}
    
    
    /// <summary>
    /// Values run without gaps from 0 to 28, giving 29 members. CompanyName here is a separate
    /// member from CustomerFields.CompanyName with a different number (20 against 2), so values
    /// from the two enums must not be mixed. New members belong at the end, as 29 onwards.
    /// </summary>
    public enum OrderFields 
	{
		/// <summary>Represents the Carriage database field.</summary>
		Carriage = 0,
		/// <summary>Represents the CarriageTaxCode database field.</summary>
		CarriageTaxCode = 1,
		/// <summary>Represents the CcAuthCode database field.</summary>
		CcAuthCode = 2,
		/// <summary>Represents the CcCardType database field.</summary>
		CcCardType = 3,
		/// <summary>Represents the CcIssueNo database field.</summary>
		CcIssueNo = 4,
		/// <summary>Represents the CcNameOnCard database field.</summary>
		CcNameOnCard = 5,
		/// <summary>Represents the CcNumber database field.</summary>
		CcNumber = 6,
		/// <summary>Represents the CcValidFrom database field.</summary>
		CcValidFrom = 7,
		/// <summary>Represents the CcValidTo database field.</summary>
		CcValidTo = 8,
		/// <summary>Represents the DelAddress1 database field.</summary>
		DelAddress1 = 9,
		/// <summary>Represents the DelAddress2 database field.</summary>
		DelAddress2 = 10,
		/// <summary>Represents the DelContactName database field.</summary>
		DelContactName = 11,
		/// <summary>Represents the DelCountry database field.</summary>
		DelCountry = 12,
		/// <summary>Represents the DelCounty database field.</summary>
		DelCounty = 13,
		/// <summary>Represents the DelPostCode database field.</summary>
		DelPostCode = 14,
		/// <summary>Represents the DelTown database field.</summary>
		DelTown = 15,
		/// <summary>Represents the OrderDate database field.</summary>
		OrderDate = 16,
		/// <summary>Represents the OrderID database field.</summary>
		OrderID = 17,
		/// <summary>Represents the OrderTakenBy database field.</summary>
		OrderTakenBy = 18,
		/// <summary>Represents the Taxable database field.</summary>
		Taxable = 19,
		/// <summary>Represents the CompanyName database field.</summary>
		CompanyName = 20,
		/// <summary>Represents the GlobalNominalCode database field.</summary>
		GlobalNominalCode = 21,
		/// <summary>Represents the BankAccount database field.</summary>
		BankAccount = 22,
		/// <summary>Represents the CarriageNominalCode database field.</summary>
		CarriageNominalCode = 23,
		/// <summary>Represents the InvoiceSOPType database field.</summary>
		InvoiceSOPType = 24,
		/// <summary>Represents the PaymentType database field.</summary>
		PaymentType = 25,
		/// <summary>Represents the DespatchDate database field.</summary>
		DespatchDate = 26,
		/// <summary>Represents the InsertAs database field.</summary>
		InsertAs = 27,
		/// <summary>Represents the PaymentReference database field.</summary>
		PaymentRef = 28
	}


	/// <summary>
	/// This enumeration identifies the data-fields used to describe an order item in the database.
	/// </summary>
	public enum OrderItemFields 
	{
		/// <summary>Represents the Description database field.</summary>
		Description = 0,
		/// <summary>Represents the Price database field.</summary>
		Price = 1,
		/// <summary>Represents the ProductCode database field.</summary>
		ProductCode = 2,
		/// <summary>Represents the Quantity database field.</summary>
		Quantity = 3,
		/// <summary>Represents the TaxCode database field.</summary>
		TaxCode = 4,
		/// <summary>Represents the Comment1 database field.</summary>
		Comment1 = 5,
		/// <summary>Represents the Comment2 database field.</summary>
		Comment2 = 6,
		/// <summary>Represents the ItemType database field.</summary>
		ItemType = 7,
		/// <summary>Represents the Location database field.</summary>
		Location = 8,
		/// <summary>Represents the Weight database field.</summary>
		Weight = 9,
		/// <summary>Represents the NominalCode database field.</summary>
		NominalCode = 10
	}


    /// <summary>
	/// This enumeration identifies the known database types.
	/// </summary>
	public enum DataBaseTypes 
	{
		/// <summary>The OleDb database.</summary>
		OleDb = 0,
		/// <summary>The SqlServer database.</summary>
		SqlServer=1,
		/// <summary>The Odbc database.</summary>
		Odbc=2,
		/// <summary>Represents an unknown database type.</summary>
		Unknown=3
	}


	/// <summary>
	/// This enumeration identifies the type of filter that will be
	/// applied to a database query.
	/// </summary>
	public enum FilterOperators 
	{
		/// <summary>Represents and 'Equals' filter</summary>
		Equals = 0,
		/// <summary>Represents the filter where one field is 'more than' another</summary>
		MoreThan = 1,
		/// <summary>Represents the filter where one field is 'less than' another field.</summary>
		LessThan = 2,
		/// <summary>Represents the filter where one field is 'more than or equals' another field.</summary>
		MoreThanOrEquals = 3,
		/// <summary>Represents the filter where one field is 'less than or equals' another field.</summary>
		LessThanOrEquals = 4
	}

    /// <summary>
    /// Each handler keeps the standard (sender, args) event shape, so a method taking object and
    /// EventArgs can be bound to any of them through delegate parameter contravariance.
    /// </summary>
    public delegate void PreNotificationEventHandler(object sender, PreNotificationEventArgs e);
	public delegate void OrderAddedEventHandler(object sender, OrderAddedEventArgs e);
	public delegate void OrderItemAddedEventHandler(object sender, OrderItemAddedEventArgs e);
	public delegate void CustomerAddedEventHandler(object sender, CustomerAddedEventArgs e);
	/// <summary>
	/// This one takes plain EventArgs, so subscribers get no data about the finished notification
	/// and must read any state from the sender or from shared fields.
	/// </summary>
	public delegate void NotificationDoneEventHandler(object sender, EventArgs e);

}
