using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Text;

using QuataTro.Automation;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace QuataTro.Util
{
  /// <summary>
  /// This class differs from the XmlTextWriter class by also taking in a DataType object for the
  /// WriteAttributeString() method and others that write an attribute.
  /// The DataType object gets parsed into a string and written out as the attribute of the element.
  /// </summary>
  public class XmlTextWriterEx : XmlTextWriter, IXmlTextWriterEx2
  {
    // Use a name for the encryption element that is
    // still clear for developers but pseudo random.
    internal const string EncryptedDataElementName = "F72188310901404A";
		
    ///<summary>
    /// Initializes a new instance of the <see cref="XmlTextWriterEx"/> class using a supplied <see cref="TextWriter"/>
    ///</summary>
    ///<param name="w">The <see cref="TextWriter"/> used to initialize.</param>
    protected XmlTextWriterEx(System.IO.TextWriter w)
      : base(w)
    {
      Init();
    }

    public XmlTextWriterEx(System.IO.Stream outStream, System.Text.Encoding encoding, string baseFileName)
      : base(outStream, encoding, baseFileName)
    {
      Init();
      m_BaseFileName = baseFileName;
    }

    protected XmlTextWriterEx(string filename, System.Text.Encoding encoding)
      : base(filename, encoding)
    {
      Init();
      m_BaseFileName = filename;
    }

	  public static XmlTextWriterEx Create(System.IO.TextWriter w)
	  {
		  return new XmlTextWriterEx(w); // the subclass instance
	  }

    public static XmlTextWriterEx Create(System.IO.Stream outStream, System.Text.Encoding encoding)
    {
      return new XmlTextWriterEx(outStream, encoding, ""); // the subclass instance
    }

		public static XmlTextWriterEx Create(string filePath) // The file path to create and open.
		{
		  return Create(filePath, XmlOptions.None);
		}

		public static XmlTextWriterEx Create(string filePath, XmlOptions options) // The file path to create and open.
		{
		  string dirName = System.IO.Path.GetDirectoryName(filePath);
		  string fileName = System.IO.Path.GetFileName(filePath);
		  return Create(dirName, fileName, options);
		}

		public static XmlTextWriterEx Create(string dirName, string fileName) // The directory & file name to write the file to.
		{
		  return Create(dirName, fileName, XmlOptions.None);
		}

		public static XmlTextWriterEx Create(string dirName, string fileName, XmlOptions options) // The directory & file name to write the file to.
		{
		  return Create(dirName, fileName, options, null);
		}

		public static XmlTextWriterEx Create(string filePath, XmlOptions options, System.Text.Encoding encoding) // The file path to create and open.
		{
		  string dirName = System.IO.Path.GetDirectoryName(filePath);
		  string fileName = System.IO.Path.GetFileName(filePath);
		  return Create(dirName, fileName, options, encoding);
		}

		public static XmlTextWriterEx Create(string dirName, string fileName, XmlOptions options, System.Text.Encoding encoding) // The directory & file path to create and open.
		{
			// Empty until a path is chosen, so a failure before that reports an empty name.
			string outFilePathName = String.Empty;
			try
			{
				if (encoding == null)
				{
					// A null encoding means UTF-8.
					encoding = System.Text.Encoding.UTF8;
				}

			   string filePath;
			   // With no directory the file name is used as it is, relative to the current
			   // directory; a missing directory is created.
			   if(dirName != null && dirName.Length > 0)
               {
                 DirectoryInfo di = new DirectoryInfo(dirName);
                 if (!di.Exists)
                 {
                   di.Create();
                 }

                 filePath = Path.Combine(dirName, fileName);
               }
			   else
               {
                 filePath = fileName;
               }

		   	 if(options == XmlOptions.None)
			   {
                 // A plain file never gets an extension that GetProperStream would unzip or
                 // decrypt: "a.cxml" becomes "a.xml".
                 if (Path.GetExtension(filePath) == ".cxml" || Path.GetExtension(filePath) == ".exml")
                 {
                   filePath = Path.ChangeExtension(filePath, "xml");
                 }

               bool autoBackup = false;
               try
               {
                 // A GEException for a global value with no default leaves autoBackup false; any
                 // other failure ends in FileCreateError.
                 autoBackup = (bool)ToolboxGlobal.Values["Application\\System\\AutoBackup"];
               }
               catch (GEException e)
               {
                 if (e.ExceptionBaseText != GEExceptionResources.NoDefaultForGlobalValue)
                   throw;
               }
               outFilePathName = filePath;
               FileStreamWithWriteBackup f = new FileStreamWithWriteBackup(filePath, autoBackup, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
               XmlTextWriterEx xw = new XmlTextWriterEx(f, encoding, filePath);
               // Each opened path is recorded, under its final extension for the compressed and
               // encrypted cases.
               XmlTextWriter.m_FilesWritten.Add(filePath);
               return xw;
			   }
		   	 else if (options == XmlOptions.Compressed)
			   {
             // The file always ends in .cxml, but the zip entry keeps the name as given.
             outFilePathName = Path.ChangeExtension(filePath,".cxml");
             FileStream fs = new FileStream(outFilePathName, FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read);
             GEZipOutputStream os = new GEZipOutputStream(fs);
             os.SetLevel(Deflater.BEST_COMPRESSION);
             ZipEntry entry = new ZipEntry(fileName);
             entry.CompressionMethod = CompressionMethod.Deflated;
             os.PutNextEntry(entry);
             TempMemoryStream tm = new TempMemoryStream(os, true);
             XmlTextWriterEx xw = new XmlTextWriterEx(tm, encoding, outFilePathName);
             XmlTextWriter.m_FilesWritten.Add(outFilePathName);
			       return xw;
			   }
		   	 else if (options == XmlOptions.Encrypted)
			   {
             // ChangeExtension adds the dot, so "a.xml" becomes "a.exml".
             outFilePathName = System.IO.Path.ChangeExtension(filePath, "exml");
             FileStream fs = new FileStream(outFilePathName, FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read);
             // Must match GetProperStream's decryptor: same algorithm, key size, key and vector.
             SymmetricAlgorithm symAlg = System.Security.Cryptography.SymmetricAlgorithm.Create();
             symAlg.KeySize = 128;
             CryptoStream cs = new CryptoStream(fs, symAlg.CreateEncryptor(XmlCrypt.DefaultCryptKey, XmlCrypt.CryptInitVector), System.Security.Cryptography.CryptoStreamMode.Write);
             XmlTextWriterEx xw = new XmlTextWriterEx(cs, encoding, outFilePathName);
             XmlTextWriter.m_FilesWritten.Add(outFilePathName);
			       return xw;
			   }

			   // Any options value other than exactly None, Compressed or Encrypted gives null
			   // rather than an exception.
			   return null;
			}
			catch (Exception e)
			{
				// Every failure above is wrapped, carrying the output path chosen so far.
				throw new GEException(GEExceptionResources.FileCreateError, e, new object[] { outFilePathName });
			}
		}

		//! Write an attr_name, attr_val pair to the output stream.
		/*
		/param:   localName - attribute name
		/param:   attrVal - attribute value
		*/
		public void WriteAttr(string localName, DataType attrVal)
		{
            // Writes through the delegate writer when one is set; a null attrVal throws
            // NullReferenceException.
            XmlTextWriterEx curWriter = ((m_DelegateWriter != null) ? m_DelegateWriter : this) as XmlTextWriterEx;
		    curWriter.WriteAttributeString(localName, attrVal.ToString());
		}
	}
}
