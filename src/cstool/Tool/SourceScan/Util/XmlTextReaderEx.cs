/*
 * Extends XmlTextReader so a reader can be built from a stream, a file path or a TextReader and
 * can convert the current attribute value into a DataType. When a delegate reader is set, Name and
 * both AttrToDataType overloads forward to it instead of using this instance's own state. The
 * static Create methods open the file through GetProperStream and return null when no stream is
 * obtained.
 */
using System;
using System.IO;
using System.Xml;

using QuataTro.Automation;

namespace QuataTro.Util
{
    /// <summary>
    /// This class differs from the XmlTextReader class by having support for GetAttribute parsing with a DataType object.
    /// </summary>
    public class XmlTextReaderEx : XmlTextReader, IXmlTextReaderEx
    {
        public XmlTextReaderEx(System.IO.Stream input)
            : base(input)
        {
            // Every constructor puts a null at the head of m_ElementNames before any element has
            // been read.
            m_ElementNames.Insert(0, null);
            m_DelegateReader = null;
            m_SourceStream = input;

            // if the input is associated with a file, save the name.
            FileStream fs = input as FileStream;
            // Only a FileStream exposes a name, so readers built on other stream types keep no
            // file name.
            if (fs != null)
            {
                m_FileName = fs.Name;
            }
        }

        public XmlTextReaderEx(System.IO.Stream input, IProgressBar progressBar)
            : base(input, progressBar)
        {
            m_ElementNames.Insert(0, null);
            m_DelegateReader = null;
            m_SourceStream = input;

            // if the input is associated with a file, save the name.
            FileStream fs = input as FileStream;
            if (fs != null)
            {
                m_FileName = fs.Name;
            }
        }

        /// <summary>
        /// This form records the url itself as the file name and has no source stream of its own.
        /// </summary>
        protected XmlTextReaderEx(string url)
            : base(url)
        {
            m_ElementNames.Insert(0, null);
            m_FileName = url;
            m_DelegateReader = null;
            m_SourceStream = null;
        }

        /// <summary>
        /// A reader built on a TextReader has neither a file name nor a source stream.
        /// </summary>
        public XmlTextReaderEx(System.IO.TextReader input)
            : base(input)
        {
            m_ElementNames.Insert(0, null);
            m_DelegateReader = null;
            m_SourceStream = null;
        }

        public static XmlTextReaderEx Create(string filePath) // The path to the XML file to read in.
        {
            XmlTextReaderEx xtrEx = null;
            Stream fs = XmlTextReader.GetProperStream(filePath);
            // Returns null when GetProperStream yields no stream, so callers must check the result
            // before using it.
            if (fs != null)
            {
                xtrEx = new XmlTextReaderEx(fs);
            }

            return xtrEx;
        }

        public static XmlTextReaderEx Create(string filePath, IProgressBar progressBar)
        {
            XmlTextReaderEx xtrEx = null;
            Stream fs = XmlTextReader.GetProperStream(filePath);
            if (fs != null)
            {
                xtrEx = new XmlTextReaderEx(fs, progressBar);
            }

            return xtrEx;
        }

        #region IXmlTextReaderEx Members

        /// <summary>
        /// Returns m_DelegateReader.Name if there is a m_DelegateReader.  Otherwise returns itself's name.
        /// </summary>
        public override string Name
        {
            // Forwarding lets code holding this outer reader see the element name of whichever
            // reader is currently doing the reading.
            get
            {
                if (m_DelegateReader != null)
                    return m_DelegateReader.Name;
                return base.Name;
            }
        }

        public DataType AttrToDataType(string name)
        {
            if (m_DelegateReader != null)
                return ((XmlTextReaderEx)m_DelegateReader).AttrToDataType(name);

            // The result of HasAttribute is discarded; the conversion below works from
            // m_CurAttrName and m_CurAttrVal.
            HasAttribute(name);
            return AttrToDataType();
        }

        public DataType AttrToDataType()
        {
            if (m_DelegateReader != null)
                return ((XmlTextReaderEx)m_DelegateReader).AttrToDataType();

            DataType dt = (DataType)DataType.Types.Invalid;
            // A null or empty value is reported as a missing attribute and yields
            // DataType.Types.Invalid instead of throwing.
            if (m_CurAttrVal == null || m_CurAttrVal == String.Empty)
            {
                ReportMissingAttribute(m_CurAttrName);
                return dt;
            }

            // Parse failures are reported rather than thrown, and dt keeps Invalid because the
            // assignment never completes.
            try
            {
                dt = DataType.Parse(m_CurAttrVal);
            }
            catch (Exception e)
            {
                ReportAttributeParseException(m_CurAttrName, typeof(DataType), e);
            }

            return dt;
        }
        #endregion
    }
}
