/*
 * Supplies property grid drop-down values, taken from either a callback or a fixed array, and
 * parses typed strings into DataType values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using QuataTro.Automation;
using QuataTro.InternalInterfaces;

namespace QuataTro.Util
{
	/// <summary>
	/// ClassificationLevel : CUSTOMER
	/// THIS IS USED BY PROPERTY PAGE/PROPERTY GRID TO RETRIEVE AVAILABLE DROP DOWN VALUES.
	/// </summary>

	public class DataTypeConverter : StringConverter
	{
		/// <summary>
		/// Each constructor sets only one of the handler or the array; GetStandardValues uses the
		/// handler whenever it is non-null.
		/// </summary>
		GetStringChoicesHandler	m_ChoicesHandler	= null;
		String[]				m_Choices			= null;
		bool					m_AllowTyping = false;

		public DataTypeConverter(GetStringChoicesHandler choicesHandler, bool allowTyping)
		{
			m_ChoicesHandler = choicesHandler;
			m_AllowTyping = allowTyping;
		}

		public DataTypeConverter(String[] choices, bool allowTyping)
		{
			m_Choices = choices;
			m_AllowTyping = allowTyping;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{	
			if (m_ChoicesHandler != null)
			{
				// The handler is called on every request, so the list of choices can change
				// between drop-downs.
				return new TypeConverter.StandardValuesCollection(m_ChoicesHandler());
			}
			else
			{
				return new TypeConverter.StandardValuesCollection(m_Choices);
			}
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// When typing is allowed, the list is not exclusive, so free text is accepted as well.
			return !m_AllowTyping;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object val)
		{
			if (val is String)
			{
				// Strings go to DataType.Parse; any other input uses the StringConverter default.
				return QuataTro.Automation.DataType.Parse((val as String));
			}
			else
			{
				return base.ConvertFrom (context, culture, val);
			}
		}
	}
}
