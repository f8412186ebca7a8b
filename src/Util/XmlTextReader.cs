using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

using ICSharpCode.SharpZipLib.Zip;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// The product's XML reader: reads the files XmlTextWriterEx writes (plain, compressed or encrypted)
	/// element by element for the objects that import themselves (IXmlAble), and reports what is missing
	/// or wrong in them through ReaderEvent.
	/// </summary>
	public class XmlTextReader : System.Xml.XmlTextReader, IXmlTextReaderEx
	{
		#region Data Members
		protected XmlTextReader m_DelegateReader;
		protected Stream m_SourceStream;
		protected string m_FileName;
		protected string m_CurAttrName;
		protected string m_CurAttrVal;
		// The names of the entered elements; the first entry (null, put by XmlTextReaderEx) stands for the document.
		protected ArrayList m_ElementNames = new ArrayList();

		private object m_ParentContext;
		private Hashtable m_ContextHints = new Hashtable();
		private string m_DocVersion;
		#endregion

		public XmlTextReader(Stream input)
			: base(input)
		{
		}

		public XmlTextReader(Stream input, IProgressBar progressBar)
			: base(input)
		{
		}

		protected XmlTextReader(string url)
			: base(url)
		{
		}

		public XmlTextReader(TextReader input)
			: base(input)
		{
		}

		/// <summary>
		/// Opens a file as XmlTextWriterEx writes it: a .cxml file is unzipped, an .exml file decrypted,
		/// any other is read as it is.
		/// </summary>
		/// <exception cref="GEException">The file does not exist.</exception>
		public static Stream GetProperStream(string filePath)
		{
			if (!File.Exists(filePath))
			{
				throw new GEException(GlobalResources.FileNotExists, filePath);
			}
			Stream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
			string extension = Path.GetExtension(filePath).ToLowerInvariant();
			if (extension == ".cxml")
			{
				ZipInputStream zs = new ZipInputStream(fs);
				try
				{
					// Moves onto the first zip entry, the only one XmlTextWriterEx writes; without
					// it the stream yields no data.
					zs.GetNextEntry();
				}
				catch
				{
					// The zip stream is not handed back on failure, so the file is closed here
					// before the error goes on.
					fs.Close();
					throw;
				}
				return zs;
			}
			if (extension == ".exml")
			{
				// Algorithm, key size, key and vector must match XmlTextWriterEx.Create for
				// Encrypted, or its files cannot be read.
				SymmetricAlgorithm symAlg = SymmetricAlgorithm.Create();
				symAlg.KeySize = 128;
				return new CryptoStream(fs, symAlg.CreateDecryptor(XmlCrypt.DefaultCryptKey, XmlCrypt.CryptInitVector), CryptoStreamMode.Read);
			}
			return fs;
		}

		/// <summary>
		/// Called for a subclass to hand its settings on to a new delegate reader.
		/// </summary>
		protected virtual void FixupNewDelegateReader()
		{
		}

		/// <summary>
		/// Makes a delegate reader of this reader's own type on the text, set up by FixupNewDelegateReader
		/// and placed on its first node, and returns it; with null, drops the delegate reader again.
		/// </summary>
		internal XmlTextReader SetDelegateReader(string xml)
		{
			// The old delegate reader is always dropped, so a null argument leaves none.
			m_DelegateReader = null;
			if (xml != null)
			{
				// Activator needs a public constructor taking a Stream on every subclass; the
				// MemoryStream matches it.
				m_DelegateReader = (XmlTextReader)Activator.CreateInstance(GetType(), new MemoryStream(Encoding.UTF8.GetBytes(xml)));
				// Runs after m_DelegateReader is set, so the subclass can configure it.
				FixupNewDelegateReader();
				m_DelegateReader.Read();
			}
			return m_DelegateReader;
		}

		#region IXmlTextReaderEx Members
		public event XmlReaderEventHandler ReaderEvent;

		public object ParentContext
		{
			get { return m_ParentContext; }
			set { m_ParentContext = value; }
		}

		public IDictionary ContextHints
		{
			get { return m_ContextHints; }
		}

		/// <summary>
		/// Gets or sets the version the document was written with (set by XmlDocReader), or null.
		/// </summary>
		public string DocVersion
		{
			get { return m_DocVersion; }
			set { m_DocVersion = value; }
		}

		public virtual bool HasAttribute(string name)
		{
			// Keeps name and value for AttrToString() and ReportAttributeParseException;
			// GetAttribute gives null for a missing attribute.
			m_CurAttrName = name;
			m_CurAttrVal = GetAttribute(name);
			return m_CurAttrVal != null;
		}

		public string AttrToString(string name)
		{
			if (!HasAttribute(name))
			{
				ReportMissingAttribute(name);
				return null;
			}
			return m_CurAttrVal;
		}

		/// <summary>
		/// The value of the last HasAttribute or AttrToString(name) call, null if that attribute
		/// was missing.
		/// </summary>
		public string AttrToString()
		{
			return m_CurAttrVal;
		}

		public string FirstChild()
		{
			// Leaves any attribute, so IsEmptyElement, Name and Depth refer to the element.
			MoveToElement();
			if (IsEmptyElement)
			{
				// An empty element has no children and is not pushed, so FindChild's pop is not
				// owed.
				return null;
			}
			// With the null document entry and the root pushed, Count is 2 and the root's children
			// are at depth 1.
			m_ElementNames.Add(Name);
			Read();
			return FindChild();
		}

		public string NextChild()
		{
			// The children of the entered element are at the depth of the entries after the document's.
			int childDepth = m_ElementNames.Count - 1;
			MoveToElement();
			// Still on the child's start tag, so it was not entered: Skip passes its whole
			// subtree.
			if (NodeType == XmlNodeType.Element && Depth == childDepth)
			{
				Skip();
			}
			else
			{
				// The child was entered: go to its end tag, then past it.
				while (Depth > childDepth && Read())
				{
				}
				Read();
			}
			return FindChild();
		}

		public void SkipUnrecognizedElement()
		{
			MoveToElement();
			Report(false, String.Format("The element '{0}' is not recognized and is skipped.", Name));
			// Leaves the reader on the element's end tag, or on the element itself when empty;
			// NextChild steps past either.
			int depth = Depth;
			if (!IsEmptyElement)
			{
				while (Read() && !(NodeType == XmlNodeType.EndElement && Depth == depth))
				{
				}
			}
		}
		#endregion

		#region Private/Protected Methods
		/// <summary>
		/// Moves to the next child element of the entered element and returns its name; at the entered
		/// element's end tag it leaves that element and returns null.
		/// </summary>
		private string FindChild()
		{
			int childDepth = m_ElementNames.Count - 1;
			// Stops at a child element, at the entered element's end tag (depth below the
			// children's), or at end of file.
			while (!EOF && !(NodeType == XmlNodeType.Element && Depth == childDepth)
				&& !(NodeType == XmlNodeType.EndElement && Depth < childDepth))
			{
				Read();
			}
			if (NodeType == XmlNodeType.Element && Depth == childDepth)
			{
				return Name;
			}
			// Pops the entered element; after null the caller is back in the parent's child loop.
			m_ElementNames.RemoveAt(m_ElementNames.Count - 1);
			return null;
		}

		protected void ReportMissingAttribute(string name)
		{
			Report(true, String.Format("The required attribute '{0}' of the element '{1}' is missing.", name, Name));
		}

		protected void ReportAttributeParseException(string name, Type type, Exception e)
		{
			Report(true, String.Format("The value '{0}' of the attribute '{1}' is not a valid {2}: {3}", m_CurAttrVal, name, type.Name, e.Message));
		}

		/// <summary>
		/// Raises ReaderEvent with the message preceded by the file and line: "file(line): message".
		/// </summary>
		protected void Report(bool isError, string message)
		{
			// With no handler nothing is reported and no location is built.
			if (ReaderEvent != null)
			{
				string where = new TextLocator(m_FileName, (uint)LineNumber).ToString();
				ReaderEvent(this, new XmlReaderEventArgs(isError, where + ": " + message));
			}
		}
		#endregion
	}

	/// <summary>
	/// An error or warning of an XmlTextReader.
	/// </summary>
	public class XmlReaderEventArgs : IXmlReaderEventArgs
	{
		private bool m_IsError;
		private string m_Message;

		public XmlReaderEventArgs(bool isError, string message)
		{
			m_IsError = isError;
			m_Message = message;
		}

		public bool IsError
		{
			get { return m_IsError; }
		}

		public string Message
		{
			get { return m_Message; }
		}
	}
}
