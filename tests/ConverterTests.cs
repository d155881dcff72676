/*
 * Checks that each of three mapping type converters offers the names of its field enum, sorted
 * ordinally, as a non-exclusive list of standard values, and converts from strings only, returning
 * the string unchanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using PelriNia.Design;
using Xunit;

namespace PelriNia.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// Each row pairs a converter with the enum whose names it is expected to offer.
        /// </summary>
        public static TheoryData<TypeConverter, Type> Converters = new TheoryData<TypeConverter, Type>
        {
            { new CustomerMappingConverter(), typeof(CustomerFields) },
            { new OrderMappingConverter(), typeof(OrderFields) },
            { new OrderItemMappingConverter(), typeof(OrderItemFields) },
        };

        [Theory]
        [MemberData(nameof(Converters))]
        public void OffersTheSortedFieldNamesAndTakesFreeText(TypeConverter p_Converter, Type p_Fields)
        {
            // Ordinal ordering compares character codes, so the expected order does not depend on
            // the culture the tests run under.
            string[] l_Expected = Enum.GetNames(p_Fields).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            Assert.Equal(l_Expected, p_Converter.GetStandardValues(null).Cast<string>().ToArray());
            // A non-exclusive list lets a value outside it through, which is why "MyField" below
            // converts to itself.
            Assert.False(p_Converter.GetStandardValuesExclusive(null));
            Assert.True(p_Converter.CanConvertFrom(typeof(string)));
            Assert.False(p_Converter.CanConvertFrom(typeof(int)));
            Assert.Equal("MyField", p_Converter.ConvertFrom("MyField"));
            Assert.Throws<NotSupportedException>(() => p_Converter.ConvertFrom(5));
        }
    }
}
