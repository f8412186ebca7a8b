using System.Collections.Specialized;
using System.IO;
using System.Xml;

using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// This class added an attributesToIgnore member variable.  This is needed by the XmlCompare tool so that the "&lt;XmlDocVersion ... IdentifierString="$File Path of tool log file" " attribute does not parse.
	/// </summary>
	public class XmlTextReaderEx2 : XmlTextReaderEx
	{
          private StringDictionary _attributesToIgnore;
          
          public XmlTextReaderEx2(System.IO.Stream input)
            : base(input)
          {
          }

          public static new XmlTextReaderEx2 Create(string filePath) // The path to the XML file to read in.
          {
            XmlTextReaderEx2 xtrEx = null;
            Stream fs = XmlTextReader.GetProperStream(filePath);
            if (fs != null)
            {
              xtrEx = new XmlTextReaderEx2(fs);
            }

            return xtrEx;
          }

          #region Properties
          public StringDictionary AttributesToIgnore
          {
              set { _attributesToIgnore = value; }
              get { return _attributesToIgnore; }
          }
          #endregion

          protected override void FixupNewDelegateReader()
          {
            XmlTextReaderEx2 newReader = m_DelegateReader as XmlTextReaderEx2;
            newReader.AttributesToIgnore = _attributesToIgnore;
          }

          public override bool HasAttribute(string name)
          {
            if(_attributesToIgnore != null)
            {
              if(_attributesToIgnore.ContainsKey(name))
              {
                return false;
              }
            }
            return base.HasAttribute(name);
          }
        }
}
