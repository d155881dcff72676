/*
 * Checks, through reflection and the non-generic IList interface, that each listed collection
 * inserts in place and copies to an array offset like a list. Entries are made with their
 * parameterless constructors and compared by reference.
 */
using System;
using System.Collections;
using PelriNia;
using Xunit;

namespace PelriNia.Tests
{
    public class CollectionTests
    {
        [Theory]
        [InlineData(typeof(OrderMappings), typeof(OrderMapping))]
        [InlineData(typeof(OrderItemMappings), typeof(OrderItemMapping))]
        public void InsertShiftsTheEntriesAndMayAppend(Type p_Collection, Type p_Item)
        {
            IList l_List = (IList)Activator.CreateInstance(p_Collection);
            object l_First = Activator.CreateInstance(p_Item), l_Second = Activator.CreateInstance(p_Item), l_Last = Activator.CreateInstance(p_Item);
            l_List.Add(l_Second);
            l_List.Insert(0, l_First);
            // Index 2 equals Count here, so this Insert must append rather than throw.
            l_List.Insert(2, l_Last);
            // Compared by reference: a failure message that formats a control's properties would
            // start System.Web's configuration in this domain and hide the app settings.
            Assert.True(l_List.Count == 3 && l_List[0] == l_First && l_List[1] == l_Second && l_List[2] == l_Last);
        }

        [Theory]
        [InlineData(typeof(OrderMappings), typeof(OrderMapping))]
        [InlineData(typeof(OrderItemMappings), typeof(OrderItemMapping))]
        [InlineData(typeof(SelectionFields), typeof(SelectionField))]
        public void CopyToCopiesTheEntries(Type p_Collection, Type p_Item)
        {
            IList l_List = (IList)Activator.CreateInstance(p_Collection);
            object l_First = Activator.CreateInstance(p_Item), l_Second = Activator.CreateInstance(p_Item);
            l_List.Add(l_First);
            l_List.Add(l_Second);
            object[] l_Array = new object[3];
            // Starting at 1 must leave slot 0 null, which shows the copy honours the index.
            l_List.CopyTo(l_Array, 1);
            Assert.True(l_Array[0] == null && l_Array[1] == l_First && l_Array[2] == l_Second);
        }
    }
}
