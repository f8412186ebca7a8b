using System;
using System.Threading;
using System.Xml;

using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// Reads an XML document that XmlDocWriter wrote into an object that imports itself (IXmlAble).
	/// </summary>
	public class XmlDocReader
	{
		private static int s_ReadingFilesCount;

		protected IXmlTextReaderEx m_Reader;

		/// <summary>
		/// Returns how many documents are being read at the moment.
		/// </summary>
		public static int ReadingFilesCount()
		{
			return s_ReadingFilesCount;
		}

		/// <summary>
		/// Reads the reader's document into the object; returns what the object's ImportXml returns.
		/// </summary>
		public object Read(IXmlTextReaderEx reader, object readerObject)
		{
			Interlocked.Increment(ref s_ReadingFilesCount);
			try
			{
				m_Reader = reader;
				ParseDocumentObjectIdentifierPI();
				return ((IXmlAble)readerObject).ImportXml(reader);
			}
			finally
			{
				Interlocked.Decrement(ref s_ReadingFilesCount);
			}
		}

		/// <summary>
		/// Reads the document up to its first element; takes the reader's DocVersion from the XmlDocVersion
		/// processing instruction and returns its IdentifierString (null when the document has none).
		/// </summary>
		protected virtual string ParseDocumentObjectIdentifierPI()
		{
			XmlTextReader reader = (XmlTextReader)m_Reader;
			string docObjId = null;
			while (reader.Read() && reader.NodeType != XmlNodeType.Element)
			{
				if (reader.NodeType == XmlNodeType.ProcessingInstruction && reader.Name == XmlDocWriter.XmlDocVersionPI)
				{
					// The instruction's data is written as attributes: read it as those of an element, through
					// a delegate reader whose HasAttribute decides what is read.
					XmlTextReader pi = reader.SetDelegateReader("<PI " + reader.Value + "/>");
					reader.DocVersion = pi.HasAttribute("DocVersion") ? pi.AttrToString() : null;
					docObjId = pi.HasAttribute("IdentifierString") ? pi.AttrToString() : null;
					reader.SetDelegateReader(null);
				}
			}
			return docObjId;
		}
	}
}
