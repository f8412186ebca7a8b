using System;
using System.IO;
using System.Text;

using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// Adds optional DocVersion bounds to XmlDocReader, plus static helpers that open, read and
	/// always close a reader. Only ReadFileWithVersion builds this subclass, so the other helpers
	/// never check versions.
	/// </summary>
	public class XmlDocReaderEx : XmlDocReader
    {
        /// <summary>
        /// True while XmlDocReader reports at least one file being read.
        /// </summary>
        public static bool ReadingFiles
        {
            get
            {
                if(XmlDocReader.ReadingFilesCount()>0)
                    return true;
                return false;
            }
        }

        #region static ReadFile()
        /// <summary>
        /// Plain read: ParentContext is not set and the base XmlDocReader is used, so no version
        /// bounds apply.
        /// </summary>
        public static object ReadFile(string fileName, XmlReaderEventHandler eventHandler, object readerObject)
        {
            IXmlTextReaderEx xtr = null;
            XmlDocReader x = null;
            Object readerContext = null;    // The context/object that is returned after the Reader reads the xml file.
            try
            {
                xtr = XmlTextReaderEx.Create(fileName);
                if(eventHandler != null)
                    xtr.ReaderEvent += eventHandler;
                x = new XmlDocReader();
                readerContext = x.Read(xtr, readerObject);
            }
            finally
            {
                // The reader is closed on success and on exception. The result of Read is returned
                // only when no exception escapes.
                if(xtr != null)
                    xtr.Close();
            }
            return readerContext;
        }

        public static object ReadFile(string fileName, XmlReaderEventHandler eventHandler, object readerObject, object parentContext)
        {
            // A null maxVersion leaves the document version unbounded.
            return ReadFileWithVersion( fileName,  eventHandler,  readerObject,  parentContext, null); 
        }

        public static object ReadFileWithVersion(string fileName, XmlReaderEventHandler eventHandler, object readerObject, object parentContext, string maxVersion)
        {
            IXmlTextReaderEx xtr = null;
            XmlDocReaderEx x = null;
            Object readerContext = null;    // The context/object that is returned after the Reader reads the xml file.
            try
            {
                xtr = XmlTextReaderEx.Create(fileName);
                // Must come before the handler is attached, because a handler may examine
                // ParentContext.
                xtr.ParentContext = parentContext;  /* This must be set before we are subscribing to the OnReadEvent
                                     * in case the ReadEvents examine the ParentContext.
                                     */
                if(eventHandler != null)
                    xtr.ReaderEvent += eventHandler;
                // This is the subclass, not XmlDocReader, so the version check in
                // ParseDocumentObjectIdentifierPI runs during Read.
                x = new XmlDocReaderEx();
                // Null or empty leaves MaxVersion null, meaning no upper bound. MinVersion is
                // never set here.
                if (!string.IsNullOrEmpty(maxVersion))
                {
                    x.MaxVersion = maxVersion;
                }
                readerContext = x.Read(xtr, readerObject);
            }
            finally
            {
                if(xtr != null)
                    xtr.Close();
            }
            return readerContext;
        }

        /// <summary>
        /// Same as the parent-context overload, but progress goes through progressBar. It uses the
        /// base XmlDocReader, so no version bounds apply.
        /// </summary>
        public static object ReadFile(string fileName, XmlReaderEventHandler eventHandler, object readerObject, object parentContext, IProgressBar progressBar)
        {
          IXmlTextReaderEx xtr = null;
          XmlDocReader x = null;
          Object readerContext = null;    // The context/object that is returned after the Reader reads the xml file.
          try
          {
            xtr = XmlTextReaderEx.Create(fileName, progressBar);
            xtr.ParentContext = parentContext;  /* This must be set before we are subscribing to the OnReadEvent
                                     * in case the ReadEvents examine the ParentContext.
                                     */
            if(eventHandler != null)
              xtr.ReaderEvent += eventHandler;
            x = new XmlDocReader();
            readerContext = x.Read(xtr, readerObject);
          }
          finally
          {
            if(xtr != null)
              xtr.Close();
          }
          return readerContext;
        }
        #endregion // static ReadFile()
        #region static ReadString()
        public static object ReadString(string stringContainingXml, XmlReaderEventHandler eventHandler, object readerObject, System.Collections.IDictionary contextEntries)
        {
            IXmlTextReaderEx xtr = null;
            XmlDocReader x = null;
            UTF8Encoding e = new UTF8Encoding();
            // GetBytes emits no byte-order mark, so the stream starts at the first character of
            // the XML.
            byte[] buf = e.GetBytes(stringContainingXml);
            e = null;
            MemoryStream memoryStream = new MemoryStream(buf);
            Object readerContext = null;    // The context/object that is returned after the Reader reads the xml file.
            try
            {
                xtr = new XmlTextReaderEx(memoryStream);
                if(contextEntries != null)
                {
                    System.Collections.IDictionaryEnumerator enumerator = contextEntries.GetEnumerator();
                    while(enumerator.MoveNext())
                    {
                        // Hints are copied before the handler is attached and before reading, so
                        // handlers can see them from the first event.
                        xtr.ContextHints.Add(enumerator.Key, enumerator.Value);
                    }
                }
                if(eventHandler != null)
                    xtr.ReaderEvent += eventHandler;
                x = new XmlDocReader();
                readerContext = x.Read(xtr, readerObject);
            }
            finally
            {
                if(xtr != null)
                    xtr.Close();
                // Closed separately from the reader, so the stream is released even when the
                // reader was never created.
                if(memoryStream != null)
                    memoryStream.Close();
            }
            return readerContext;
        }
        #endregion // static ReadString()

        #region Private/Protected Methods
        /// <summary>
        /// Runs when the document object identifier PI is parsed. It rejects a document whose
        /// DocVersion lies outside MinVersion..MaxVersion, with both ends inclusive.
        /// </summary>
        protected override string ParseDocumentObjectIdentifierPI()
        {
            string docObjId = base.ParseDocumentObjectIdentifierPI();
            // Do some specific processing if we parsed the Doc Object ID and constructed a Reader object.
            if(docObjId != null && m_Reader != null && !string.IsNullOrEmpty(m_Reader.DocVersion))
            {
                string curVersion = m_Reader.DocVersion;
                if(!(this.MinVersion == null && this.MaxVersion == null))
                {
                    // Example: MinVersion "2.0" rejects DocVersion "1.9" but accepts "2.0".
                    if(this.MinVersion != null && Version.Parse(curVersion) < Version.Parse(this.MinVersion))
                    {
                        throw new GEException(GEExceptionResources.XmlDocVersionLessThanMin, new Object[] {curVersion, this.MinVersion});
                    }
                    if(this.MaxVersion != null && Version.Parse(curVersion) > Version.Parse(this.MaxVersion))
                    {
                        throw new GEException(GEExceptionResources.XmlDocVersionGreaterThanMax, new Object[] {curVersion, this.MaxVersion});
                    }
                }
            }
            return docObjId;
        }
        #endregion // Private/Protected Methods

        #region Data Members
        // minimum version for the "DocVersion" attribute of the "XmlDocVersion" processing instruction in the xml document.
        public string MinVersion;
        // maximum version for the "DocVersion" attribute of the "XmlDocVersion" processing instruction in the xml document.
        public string MaxVersion;
        #endregion // Data Members

	}
}
