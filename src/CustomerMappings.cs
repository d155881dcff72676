/*
 * Wraps an ArrayList as a non-generic IList of mapping entries and forwards every member to that
 * list. Only the two indexers cast: the typed indexer casts on read, and the explicit IList
 * indexer casts on write. Add and Insert accept any object, so the cast to CustomerMapping happens
 * only when the typed indexer later reads that item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PelriNia
{
    [ToolboxItem(false)]
    public class CustomerMappings : System.Collections.IList
    {
        #region Initialize

        public CustomerMappings()
        {
            MyCollCollection = new System.Collections.ArrayList();
        }
        #endregion

        #region Collection Implementation

        object System.Collections.IList.this[int index]
        {
            get { return this.MyCollCollection[index]; }
            // The cast throws InvalidCastException for a value of another type before the list is
            // changed, while null passes the cast.
            set { this.MyCollCollection[index] = (CustomerMapping)(value); }
        }


        public int Count
        {
            get { return MyCollCollection.Count; }
        }


        public bool IsSynchronized
        {
            get { return MyCollCollection.IsSynchronized; }
        }


        public object SyncRoot
        {
            get { return MyCollCollection.SyncRoot; }
        }


        public void CopyTo(Array ar, int index)
        {
            this.MyCollCollection.CopyTo(ar, index);
        }

        /// <summary>
        /// Virtual so a subclass can change element access; an index outside the list makes the
        /// ArrayList throw ArgumentOutOfRangeException.
        /// </summary>
        public virtual CustomerMapping this[int index]
        {
            get { return (CustomerMapping)this.MyCollCollection[index]; }
            set { this.MyCollCollection[index] = value; }
        }

        private System.Collections.ArrayList MyCollCollection;

        public void Remove(object item)
        {
            this.MyCollCollection.Remove(item);
        }

        public void Insert(int index, object item)
        {
            this.MyCollCollection.Insert(index, item);
        }

        /// <summary>
        /// Returns the new item's index, for example 0 for the first Add to an empty collection.
        /// </summary>
        public int Add(object item)
        {
            return this.MyCollCollection.Add(item);
        }

        public void Clear()
        {
            this.MyCollCollection.Clear();
        }

        public bool Contains(object item)
        {
            // Contains and IndexOf compare with Equals, which for CustomerMapping is reference
            // equality because Control does not override it.
            return this.MyCollCollection.Contains(item);
        }

        public int IndexOf(object item)
        {
            return this.MyCollCollection.IndexOf(item);
        }


        /// <summary>
        /// This and IsReadOnly both return false, telling IList consumers that items may be added,
        /// removed and replaced.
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
            this.MyCollCollection.RemoveAt(index);
        }


        /// <summary>
        /// Returns the ArrayList's own enumerator, which throws if the list is changed during the
        /// loop.
        /// </summary>
        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            return MyCollCollection.GetEnumerator();
        }


        #endregion



    }
}
