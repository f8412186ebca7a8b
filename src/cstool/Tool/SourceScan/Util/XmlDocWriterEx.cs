/*
 * Serializes an object graph to XML through XmlDocWriter, either into a file opened by
 * XmlTextWriterEx.Create or into an in-memory string. It also reads the informational version of
 * the AutomationInterfaces assembly that sits beside the executing one. The file overloads all
 * funnel into the four-argument WriteToFile, which owns the writer and closes it in finally
 * whether or not the write succeeds.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Text;
using QuataTro.Automation;

namespace QuataTro.Util
{
  public class XmlDocWriterEx : XmlDocWriter
  {
    public static string WriteToFile(object obj, string fileName)
    {
      XMLApplicationSettings settings = new XMLApplicationSettings();
      // The loaded application settings supply the XmlOptions (plain, compressed or encrypted)
      // that decide how the file is written.
      settings.Load(); // We need some of the settings from XMLApplicationSettings
      return WriteToFile(obj, fileName, settings.XMLSettings);
    }

	public static string WriteToFile(object obj, string fileName, XmlOptions options)
	{
	  return WriteToFile(obj, fileName, options, null);
	}

	public static string WriteToFile(object obj, string fileName, XmlOptions options, Encoding encoding)
	{
		// A null encoding falls back to UTF-8, the same default XmlTextWriterEx.Create applies.
		if(encoding == null) encoding = System.Text.Encoding.UTF8;
		XmlTextWriter xw = null;
		XmlDocWriter x = null;
		try
		{
          xw = XmlTextWriterEx.Create(fileName, options, encoding);
          x = new XmlDocWriter();
          x.Write(obj, xw);
          // The writer's path is returned rather than fileName because Create can change the
          // extension: with Compressed, "out.xml" is written as "out.cxml".
          return xw.FilePath;
		}
		finally
		{
			if(xw != null)
				xw.Close();
			xw = null;
		}
	}
    public static string WriteToString(object obj)
    {
      string str = null;
      MemoryStream ms = new MemoryStream(1024);
      XmlTextWriter xw = null;
      XmlDocWriter x = null;
      // The static EncryptKey is shared by every writer, so it is replaced only for this write and
      // restored in finally even when Write throws.
      byte[] saveEncryptKey = XmlTextWriter.EncryptKey;
      Encoding enc = System.Text.Encoding.UTF8;
      byte[] preSerialData = enc.GetPreamble();
      // The UTF-8 preamble is the three-byte byte order mark, so skipPointer is 3 here.
      int skipPointer = ((preSerialData != null) && (preSerialData.Length > 0) ? preSerialData.Length : 0);
      byte[] key = {(byte)skipPointer};
      byte[] buffer;
      int size;
      try
      {
        XmlTextWriter.EncryptKey = key;
        xw = XmlTextWriterEx.Create(ms,enc);
        xw.ExportMode = true;
        x = new XmlDocWriter();
        x.Write(obj,xw, true);
      }
      finally
      {
        XmlTextWriter.EncryptKey = saveEncryptKey;
        buffer = null;
        size = 0;
        if (ms != null)
        {
          // GetBuffer returns the whole internal array, which can be longer than the data, so size
          // taken from Length bounds the decode.
          buffer = ms.GetBuffer();
          size = (int)ms.Length;
        }
        if (xw != null)
          xw.Close();
        if ((buffer != null) && (size > 0))
        {
          // Example: with 120 bytes written and skipPointer 3, bytes 3 to 119 are decoded and the
          // byte order mark is dropped; 3 bytes or fewer are decoded whole, and an empty stream
          // leaves str null.
          if((skipPointer > 0) && (size > skipPointer))
          {
            str = enc.GetString(buffer, skipPointer, size-skipPointer);
          }
          else
          {
            str = enc.GetString(buffer, 0, size);
          }
        }
      }
      return str;
    }
    
    public static string ConfigToolVersion
        {
          get
          {
              // CodeBase is a URI, so LocalPath turns it into a file-system path before its
              // directory is taken.
              Uri uri = new Uri(Assembly.GetExecutingAssembly().CodeBase);
              string executionPath = Path.Combine(Path.GetDirectoryName(uri.LocalPath), "AutomationInterfaces.dll");
              Assembly assemblyinfo = Assembly.LoadFile(executionPath);
              object[] attribs = assemblyinfo.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
              
              // Null is returned when the assembly carries no informational version attribute.
              if (attribs == null)
                return null;

              if (attribs.GetLength(0) == 0)
                return null;

              AssemblyInformationalVersionAttribute aiva = attribs[0] as AssemblyInformationalVersionAttribute;
              if (aiva == null)
                return null;

              return aiva.InformationalVersion;
          }
        }

  }
}
