using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Xml;

using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// The product's XML writer: writes the documents of the objects that export themselves (IXmlAble).
	/// XmlTextWriterEx.Create makes one for a plain, compressed or encrypted file.
	/// </summary>
	public class XmlTextWriter : System.Xml.XmlTextWriter, IXmlTextWriterEx
	{
		#region Data Members
		// The files the writers have been made for, in order.
		protected static StringCollection m_FilesWritten = new StringCollection();
		private static byte[] s_EncryptKey;

		protected string m_BaseFileName;
		protected XmlTextWriter m_DelegateWriter;
		private bool m_ExportMode;
		#endregion

		public XmlTextWriter(TextWriter w)
			: base(w)
		{
		}

		public XmlTextWriter(Stream w, Encoding encoding, string baseFileName)
			: base(w, encoding)
		{
			m_BaseFileName = baseFileName;
		}

		public XmlTextWriter(string filename, Encoding encoding)
			: base(filename, encoding)
		{
			m_BaseFileName = filename;
		}

		/// <summary>
		/// Sets the writer's layout: one element per line, indented by nesting.
		/// </summary>
		protected void Init()
		{
			Formatting = Formatting.Indented;
		}

		/// <summary>
		/// Gets the path of the file written (its extension as the options made it), or "" for a stream.
		/// </summary>
		public string FilePath
		{
			get { return m_BaseFileName; }
		}

		/// <summary>
		/// Set by XmlDocWriterEx.WriteToString for a document written to a string; the writer writes
		/// the same either way.
		/// </summary>
		public bool ExportMode
		{
			get { return m_ExportMode; }
			set { m_ExportMode = value; }
		}

		/// <summary>
		/// A key that XmlDocWriterEx.WriteToString sets for its export and restores after. Nothing in this
		/// library encrypts with it: encrypted (.exml) files use XmlCrypt's key.
		/// </summary>
		public static byte[] EncryptKey
		{
			get { return s_EncryptKey; }
			set { s_EncryptKey = value; }
		}

		#region IXmlTextWriterEx Members
		/// <summary>
		/// Writes an attribute of the current element; a null value writes nothing, so that reading
		/// finds the attribute absent as it was.
		/// </summary>
		public void WriteAttr(string localName, string attrVal)
		{
			if (attrVal != null)
			{
				WriteAttributeString(localName, attrVal);
			}
		}
		#endregion
	}
}
