/*
 * Checks three TypeConverters: TimeTypeConverter showing a TimeType, DataTypeConverter offering
 * data type names and parsing them, and SymbolValueCulturallyAwareConverter mapping a value list
 * between its invariant form and the current culture's form. Item carries the converter
 * attributes, so ConverterOf finds them through TypeDescriptor. InCulture sets the current culture
 * for one call and restores it even if an assertion fails.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using QuataTro.Automation;
using QuataTro.Util;
using Xunit;

public class ConverterTests
{
	class Item
	{
		[TypeConverter(typeof(TimeTypeConverter))]
		public TimeType Built { get; set; }

		[TypeConverter(typeof(SymbolValueCulturallyAwareConverter))]
		public string Value { get; set; }
	}

	static TypeConverter ConverterOf(string property)
	{
		return TypeDescriptor.GetProperties(typeof(Item))[property].Converter;
	}

	static void InCulture(string name, Action action)
	{
		CultureInfo saved = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo(name);
		try { action(); }
		finally { CultureInfo.CurrentCulture = saved; }
	}

	[Fact]
	public void TimeTypeConverterShowsTimes()
	{
		// The invariant culture fixes the month/day order of the expected text.
		InCulture("", () =>
		{
			TypeConverter converter = ConverterOf("Built");
			Assert.IsType<TimeTypeConverter>(converter);
			Assert.Equal("11/14/2023 22:13:20", converter.ConvertToString(new TimeType(1700000000)));
			// A zero time is shown as "0" rather than as a date.
			Assert.Equal("0", converter.ConvertToString(new TimeType(0)));
			// A format given to the constructor replaces the default one.
			Assert.Equal("2023-11-14", new TimeTypeConverter("yyyy-MM-dd").ConvertToString(new TimeType(1700000000)));
		});
	}

	[Fact]
	public void DataTypeConverterOffersChoicesAndParsesTypes()
	{
		var fromList = new DataTypeConverter(new[] { "BOOL", "REAL" }, false);
		// The second argument sets whether the values are not exclusive: false gives an exclusive
		// list, and true lets other text be typed.
		var fromHandler = new DataTypeConverter(() => new[] { "DINT" }, true);
		Assert.Equal(new object[] { "BOOL", "REAL" }, fromList.GetStandardValues());
		Assert.Equal(new object[] { "DINT" }, fromHandler.GetStandardValues());
		Assert.True(fromList.GetStandardValuesSupported() && fromList.GetStandardValuesExclusive());
		Assert.False(fromHandler.GetStandardValuesExclusive());
		// Parsing ignores case and gives the DataType value. An unknown name throws
		// FormatException, and a non-string value NotSupportedException.
		Assert.Equal(DataType.REAL, fromList.ConvertFrom("real"));
		Assert.Throws<FormatException>(() => fromList.ConvertFrom("REEL"));
		Assert.Throws<NotSupportedException>(() => fromList.ConvertFrom(42));
	}

	[Fact]
	public void SymbolValueConverterFollowsTheCulture()
	{
		TypeConverter converter = ConverterOf("Value");
		Assert.IsType<SymbolValueCulturallyAwareConverter>(converter);
		InCulture("de-DE", () =>
		{
			// Under de-DE, items are split on ';', numbers with a decimal comma are stored with
			// '.', and thousands dots are dropped, so "1.234,5" becomes "1234.5". Items are joined
			// with ','; text items pass as they are, and ConvertToString reverses the mapping.
			Assert.Equal("1.5,2,abc", converter.ConvertFromString("1,5;2;abc"));
			Assert.Equal("1234.5,2", converter.ConvertFromString("1.234,5;2"));
			Assert.Equal("1,5;2;abc", converter.ConvertToString("1.5,2,abc"));
		});
		InCulture("", () =>
		{
			// Under the invariant culture, text passes through unchanged both ways.
			Assert.Equal("1,5;x", converter.ConvertFromString("1,5;x"));
			Assert.Equal("1.5,x", converter.ConvertToString("1.5,x"));
		});
	}
}
