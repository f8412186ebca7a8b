/*
 * Turns TimeType values into display strings; every other conversion falls back to TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

using QuataTro.Automation;


namespace QuataTro.Util
{
	/// <summary>
	/// ClassificationLevel: CUSTOMER
	/// </summary>
	
	public class TimeTypeConverter : TypeConverter
    {
		private String m_Format;

		public TimeTypeConverter(String format)
		{
			m_Format = format;
		}

		public TimeTypeConverter()
		{
			m_Format = null;
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) 
		{
			if (destinationType == typeof(string) && value is TimeType)
			{
				TimeType time = (TimeType) value;
				
				// Zero seconds shows as "0", whatever format is set.
				if (time.Seconds == 0) 
				{
					return "0";
				}

				// A non-empty format string formats the UTC DateTime; otherwise
				// DateTimeEx.FormatTime produces the text.
				if (m_Format != null && m_Format != String.Empty)
				{
					return time.ToUTCDateTime().ToString(m_Format);
				}
				else
				{
					return DateTimeEx.FormatTime(time);
				}
			}
			else
			{
				return base.ConvertTo (context, culture, value, destinationType);
			}
		}
	}
}
