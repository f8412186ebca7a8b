/*
 * Checks Util's lenient conversions, which turn bad or null input into 0, 0m or "" instead of
 * throwing, along with byte-size units, text encodings and date formatting that blanks old dates.
 */
using System;
using Xunit;

public class CashDeskUtilTests
{
	[Fact]
	public void ValueConversions()
	{
		Assert.Equal(42, global::Util.GetValueInt("42"));
		Assert.Equal(0, global::Util.GetValueInt("x"));
		Assert.Equal(0, global::Util.GetValueInt(null));
		Assert.Equal(1234567890123L, global::Util.GetValueFloat("1234567890123"));
		Assert.Equal(1.5, global::Util.GetValueFloat("1.5"));
		Assert.Equal(0m, global::Util.GetValueDecimal("abc"));
		// The text is trimmed, accents are dropped and each other non-alphanumeric character
		// becomes '_': " (" gives "__", and ")!" at the end gives "__".
		Assert.Equal("Sao_Paulo__Acao__", global::Util.RemoveSpecialCarac(" São Paulo (Ação)! "));
		// Sizes use powers of 1024: 1024*1024 bytes is 1 MB, 2^31 bytes is 2 GB, and 3*1024*1024
		// KB is 3 GB.
		Assert.Equal(1.0, global::Util.ConvertBytesToMegabytes(1024 * 1024));
		Assert.Equal(2m, global::Util.ConvertBytesToGigabytes(2147483648m));
		Assert.Equal(3m, global::Util.ConvertKBytesToGigabytes(3145728m));
		Assert.Equal("?", global::Util.GetStringASC("é"));
		Assert.Equal("&lt;a&gt;", global::Util.GetStringEncode("<a>"));
		Assert.Equal("QQA=", global::Util.ConvertToHexadecimal("A"));
	}

	[Fact]
	public void DateFormatting()
	{
		Assert.Equal("12/31/2020 23:59:58", global::Util.GetFormattedDate(new DateTime(2020, 12, 31, 23, 59, 58)));
		Assert.Equal("", global::Util.GetFormattedDate(new DateTime(1979, 12, 31)));
		// The second argument is the input's format, and the output keeps its field order with '/'
		// as separator.
		Assert.Equal("2020/12/31", global::Util.GetFormattedDate(new DateTime(2020, 12, 31), "yyyy-MM-dd"));
		Assert.Equal("31/12/2020", global::Util.GetFormattedDate(new DateTime(2020, 12, 31), "dd.MM.yyyy"));
		Assert.Equal("01/02/2021 03:04:05", global::Util.GetFormattedDate("01/02/2021 03:04:05"));
		// A string with an old date is blanked too, as with the DateTime overload.
		Assert.Equal("", global::Util.GetFormattedDate("01/02/1970"));
	}
}
