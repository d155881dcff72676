/*
 * An IList of OrderItemMapping objects backed by an ArrayList, and the OrderItemMapping class
 * itself, a BaseMapping with no members of its own that is edited through
 * OrderItemMappingDesigner. Both types are hidden from the toolbox.
 */
using System;
using System.Collections;
using System.ComponentModel;


namespace PelriNia
{
    [ToolboxItem(false)]
    public class OrderItemMappings : System.Collections.IList, System.Collections.ICollection
    {
        private System.Collections.ArrayList MyCollCollection;

        public OrderItemMappings()
        {
            MyCollCollection = new ArrayList();
        }

        /// <summary>
        /// Only this explicit IList indexer casts on write, so assigning another type through it
        /// throws InvalidCastException; Add and Insert take any object.
        /// </summary>
        object IList.this[int index]
        {
            get
            { return MyCollCollection[index]; }
            set
            { MyCollCollection[index] = (OrderItemMapping)value; }
        }

        public int Count
        {
            get { return MyCollCollection.Count; }
        }

        public bool IsSynchronized
        {
            get { return MyCollCollection.IsSynchronized; }
        }

        public Object SyncRoot
        {
            get { return MyCollCollection.SyncRoot; }
        }

        public void CopyTo(System.Array ar, int index)
        {
            MyCollCollection.CopyTo(ar, index);
        }

        public virtual OrderItemMapping this[int index]
        {
            // Casts on read, so an element of another type added through Add or Insert throws
            // InvalidCastException here.
            get { return (OrderItemMapping)MyCollCollection[index]; }
            set { MyCollCollection[index] = value; }
        }

        public void Remove(Object item)
        {
            MyCollCollection.Remove(item);
        }

        public void Insert(int index, Object item)
        {
            MyCollCollection.Insert(index, item);
        }

        public int Add(Object item)
        {
            return MyCollCollection.Add(item);
        }

        public void Clear()
        {
            MyCollCollection.Clear();
        }

        public bool Contains(Object item)
        {
            return MyCollCollection.Contains(item);
        }

        public int IndexOf(Object item)
        {
            return MyCollCollection.IndexOf(item);
        }

        /// <summary>
        /// Both flags are false, so the list can grow, shrink and be written to.
        /// </summary>
        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void RemoveAt(int index)
        {
            MyCollCollection.RemoveAt(index);
        }

        public virtual IEnumerator GetEnumerator()
        {
            return MyCollCollection.GetEnumerator();
        }
    }


	
	/// <summary>
	/// Summary description for OrderItemMapping.
	/// </summary>
    [ToolboxItem(false)]
    [Designer("PelriNia.Design.OrderItemMappingDesigner,PelriNia")]
	public class OrderItemMapping : BaseMapping
	{
		/// <summary>
		/// The designer is named by type and assembly text on the class attribute, so renaming or
		/// moving OrderItemMappingDesigner breaks the link without a compile error.
		/// </summary>
		public OrderItemMapping()
		{
        }


	}
    

}
