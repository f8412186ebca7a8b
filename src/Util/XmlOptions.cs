using System;

using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// How an XML file is written: plain (.xml), compressed in a zip (.cxml) or encrypted (.exml).
	/// </summary>
	public enum XmlOptions
	{
		None,
		Compressed,
		Encrypted
	}

	/// <summary>
	/// The application's settings for the XML files it writes, kept in the product's global values.
	/// </summary>
	public class XMLApplicationSettings
	{
		public const string XMLSettingsKey = "Application\\System\\XMLSettings";

		private XmlOptions m_XMLSettings = XmlOptions.None;

		/// <summary>
		/// Loads the settings from ToolboxGlobal.Values; a value never set leaves XmlOptions.None.
		/// </summary>
		public void Load()
		{
			try
			{
				m_XMLSettings = (XmlOptions)ToolboxGlobal.Values[XMLSettingsKey];
			}
			catch (GEException e)
			{
				if (e.ExceptionBaseText != GEExceptionResources.NoDefaultForGlobalValue)
					throw;
			}
		}

		/// <summary>
		/// Gets how the application's XML files are written.
		/// </summary>
		public XmlOptions XMLSettings
		{
			get { return m_XMLSettings; }
		}
	}
}
