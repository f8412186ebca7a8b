using System;

using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// Writes an object that exports itself (IXmlAble) as an XML document: the XmlDocVersion processing
	/// instruction (DocVersion when Version is set, IdentifierString the object's class), then the
	/// object's element, named after its class.
	/// </summary>
	public class XmlDocWriter
	{
		public const string XmlDocVersionPI = "XmlDocVersion";

		private static string s_Version;

		/// <summary>
		/// Gets or sets the version written into the documents (DocVersion); null writes none.
		/// </summary>
		public static string Version
		{
			get { return s_Version; }
			set { s_Version = value; }
		}

		public void Write(object obj, XmlTextWriter writer)
		{
			Write(obj, writer, false);
		}

		/// <summary>
		/// Writes the document of the object; with flush the writer is flushed after it, so that the
		/// stream written to holds the document before the writer is closed.
		/// </summary>
		public void Write(object obj, XmlTextWriter writer, bool flush)
		{
			string data = String.Format("IdentifierString=\"{0}\"", obj.GetType().FullName);
			if (!String.IsNullOrEmpty(s_Version))
			{
				data = String.Format("DocVersion=\"{0}\" ", s_Version) + data;
			}
			writer.WriteStartDocument();
			writer.WriteProcessingInstruction(XmlDocVersionPI, data);
			writer.WriteStartElement(obj.GetType().Name);
			((IXmlAble)obj).ExportXml(writer);
			writer.WriteEndElement();
			writer.WriteEndDocument();
			if (flush)
			{
				writer.Flush();
			}
		}
	}
}
