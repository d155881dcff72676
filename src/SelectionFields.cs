/*
 * An IList over a private ArrayList holding SelectionField items, with a typed indexer and two
 * first-match lookups; every member delegates to that ArrayList.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace PelriNia
{
	// a collection to store the selection fields
	[ToolboxItem(false)]
		public class SelectionFields:IList
	{
		private ArrayList MyCollCollection;

		//constructor
		public SelectionFields()
		{
			MyCollCollection=new ArrayList();
		}

		#region ICollection contract items
		object IList.this[int index]
		{
			get {return MyCollCollection[index];}
			// Assigning anything other than a SelectionField through the IList indexer throws
			// InvalidCastException from this cast.
			set {MyCollCollection[index] = (SelectionField)value;}
		}
		public int Count
		{
			get{return MyCollCollection.Count;}
		}
		public bool IsSynchronized
		{
			get{return MyCollCollection.IsSynchronized;}
		}
		public object SyncRoot
		{
			get{return MyCollCollection.SyncRoot;}
		}
		public void CopyTo(Array ar, int index){MyCollCollection.CopyTo(ar, index);}
		public virtual  SelectionField this[int index]
		{
			get{return (SelectionField)MyCollCollection[index];}
			set{MyCollCollection[index] = value;}
		}
		/// <summary>
		/// Find a field by database field
		/// </summary>
		public SelectionField FindByDataBaseField(string DataBaseField)
		{
			// Linear scan returning the first item whose DataBaseField equals the argument by
			// case-sensitive string comparison, or null when none does; the foreach cast throws if
			// the list holds a non-SelectionField item.
			foreach (SelectionField E in MyCollCollection)
			{
				if (E.DataBaseField == DataBaseField)
				{
					return E;
				}
			}
			return null;
		}
		/// <summary>
		/// Find a field by form field
		/// </summary>
		public SelectionField FindByFormFieldOrValue(string FormField)
		{
			// Same first-match scan against FormFieldOrValue, which for literal fields holds a
			// value rather than a key.
			foreach (SelectionField E in MyCollCollection)
			{
				if (E.FormFieldOrValue == FormField)
				{
					return E;
				}
			}
			return null;
		}
		#endregion

		#region IList contract items
		public void Remove(object item){MyCollCollection.Remove(item);}
		public void Insert(int index, object item){MyCollCollection.Insert(index, item);}
		public int Add(object item){return MyCollCollection.Add(item);}
		public void Clear(){MyCollCollection.Clear();}
		public bool Contains(object item){return MyCollCollection.Contains(item);}
		public int IndexOf(object item){return MyCollCollection.IndexOf(item);}
		public bool IsFixedSize{get{return false;}}
		public bool IsReadOnly{get{return false;}}
		public void RemoveAt(int index){MyCollCollection.RemoveAt(index);}

		#endregion

		#region IEnumerable contract items
		/// <summary>
		/// Changing the list while this enumerator is in use makes it throw
		/// InvalidOperationException.
		/// </summary>
		public virtual IEnumerator GetEnumerator()
		{
			return MyCollCollection.GetEnumerator();
		}
		#endregion
	}
}
