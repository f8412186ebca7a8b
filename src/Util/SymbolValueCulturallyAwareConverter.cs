using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Text;
using System.Globalization;

namespace QuataTro.Util
{
	/// <summary>
	/// ClassificationLevel : CUSTOMER
	/// </summary>

	public class SymbolValueCulturallyAwareConverter : StringConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return base.CanConvertFrom (context, sourceType);
		}

		/// <summary>
		/// Rewrites a list typed in the current culture into invariant form. Example: with ',' as
		/// decimal and ';' as list separator, "1,5;abc;2" becomes "1.5,abc,2". Members that do not
		/// parse as numbers are copied unchanged.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string list = value as string;
			if ( list == null || list == String.Empty )
				return list;
			// If the separator is not the same is the source culture
			// we have to adapt the symbol value from the CurrentCulture
			// to the Source Culture.
			if ( CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == 
				CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator &&
				CultureInfo.CurrentCulture.TextInfo.ListSeparator ==
				CultureInfo.InvariantCulture.TextInfo.ListSeparator )
				return list;

			// parse the whole symbol value
			StringBuilder sb = new StringBuilder();
			// Splits on each character of the list separator, so a multi-character separator
			// splits on any one of its characters.
			string[] array = list.Split(CultureInfo.CurrentCulture.TextInfo.ListSeparator.ToCharArray());
			foreach(string member in array)
			{
				if (sb.Length > 0)
				{
					sb.Append(CultureInfo.InvariantCulture.TextInfo.ListSeparator);
				}
				double d;
				if ( Double.TryParse(member,NumberStyles.Number,CultureInfo.CurrentCulture.NumberFormat,out d) )
				{
					// Convert from current culture to Invariant culture
					string conv = member.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, "").Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator,
						CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
					// Group separators are removed before the decimal separator is swapped. In a
					// culture that groups with '.', "1.234,5" becomes "1234.5".
					sb.Append(conv);
				}
				else
				{
					sb.Append(member);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// The reverse of ConvertFrom for string values; other values or target types go to
		/// StringConverter. Group separators are not restored, so "1234.5" becomes "1234,5".
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if ( value == null )
				return null;
			if ( destinationType != typeof(string) ||
				value.GetType() != typeof(string) )
			{
				return base.ConvertTo (context, culture, value, destinationType);
			}
			
			string list = value as string;
			if ( list == null || list == String.Empty )
				return list;

			// If the separator is not the same is the destination culture
			// we have to adapt the symbol value to the destination culture.
			if ( CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == 
				CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator &&
				CultureInfo.CurrentCulture.TextInfo.ListSeparator ==
				CultureInfo.InvariantCulture.TextInfo.ListSeparator )
				return list;

			// parse the whole symbol value
			StringBuilder sb = new StringBuilder();
			string[] array = list.Split(CultureInfo.InvariantCulture.TextInfo.ListSeparator.ToCharArray());
			foreach(string member in array)
			{
				if (sb.Length > 0)
				{
					sb.Append(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
				}
				double d;
				if ( Double.TryParse(member,NumberStyles.Number,CultureInfo.InvariantCulture.NumberFormat,out d) )
				{
					// Convert from Invariant culture to current culture
					string conv = member.Replace(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator,
						CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					sb.Append(conv);
				}
				else
				{
					sb.Append(member);
				}
			}
			return sb.ToString();
		}
	}
}
