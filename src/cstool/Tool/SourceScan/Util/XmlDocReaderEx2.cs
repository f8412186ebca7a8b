using System;
using System.Collections.Specialized;
using System.IO;

using QuataTro.Automation;

namespace QuataTro.Util
{
	public class XmlDocReaderEx2 : XmlDocReaderEx
	{
		public static object ReadFile(string fileName, XmlReaderEventHandler eventHandler, object readerObject, object parentContext, StringDictionary attributesToIgnore)
		{
		  return ReadFileWithVersion(fileName, eventHandler, readerObject, parentContext, attributesToIgnore, null);
		}
		public static object ReadFileWithVersion(string fileName, XmlReaderEventHandler eventHandler, object readerObject, object parentContext, StringDictionary attributesToIgnore, string maxVersion)
		{
			IXmlTextReaderEx xtr = null;
			XmlDocReaderEx x = null;
			Object readerContext = null;    // The context/object that is returned after the Reader reads the xml file.
			try
			{
				// We need the XmlTextReaderEx2 type for the line "xtrEx2.AttributesToIgnore = attributesToIgnore"
				XmlTextReaderEx2 xtrEx2 = XmlTextReaderEx2.Create(fileName);
				xtrEx2.AttributesToIgnore = attributesToIgnore;
				xtr = xtrEx2;
				xtr.ParentContext = parentContext;  /* This must be set before we are subscribing to the OnReadEvent
														 * in case the ReadEvents examine the ParentContext.
														 */
				if(eventHandler != null)
					xtr.ReaderEvent += eventHandler;
				x = new XmlDocReaderEx();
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
	}
}
