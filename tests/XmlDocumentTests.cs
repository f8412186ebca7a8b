/*
 * xUnit tests that write XML files and read them back with the project's reader and writer. They
 * cover plain, compressed and encrypted output, the reader that hides chosen attributes, backups
 * made on overwrite, the serialisation of a CompareSchema object, document version limits, and
 * error reporting through reader events. Some tests change shared settings in ToolboxGlobal.Values
 * and set them back to their old values right after the call that uses them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Util.Compare;
using Xunit;

public class XmlDocumentTests
{
	/// <summary>
	/// This only builds a random path under the temp folder and does not create the directory. The
	/// first write goes into a folder that does not yet exist, and each test deletes that folder at
	/// its end.
	/// </summary>
	static string NewDir()
	{
		return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	}

	/// <summary>
	/// Many fields are set to values that are not their defaults, so a write/read round trip that
	/// dropped any of them would produce different text.
	/// </summary>
	static CompareSchema SampleSchema()
	{
		var schema = new CompareSchema("Plant", "2", "2020-01-01", "a note");
		schema.AssemblyNames.Add("Pumps");
		schema.AssemblyVersions.Add("1.0");
		var iface = new CompareSchemaInterface("IPump") { InterfaceMethod = CompareMethod.SubCompare, Note = "pumps", State = CompareState.ElementOK };
		iface.Properties.Add("Speed", new CompareSchemaProperty("Speed") { Level = CompareLevel.MajorDiff, Description = "Speed {0}", CustomCompareMethod = "Id" });
		iface.Properties.Add("Name", new CompareSchemaProperty("Name") { DataType = "System.String" });
		schema.Interfaces.Add(iface.InterfaceName, iface);
		return schema;
	}

	[Fact]
	public void TextWriterPlainCompressedEncryptedReadsBack()
	{
		string dir = NewDir();
		// Every pass writes to the same doc.cxml name. The plain pass leaves doc.xml behind, and
		// the reader test below uses it.
		foreach (XmlOptions options in new[] { XmlOptions.None, XmlOptions.Compressed, XmlOptions.Encrypted })
		{
			XmlTextWriterEx w = XmlTextWriterEx.Create(Path.Combine(dir, "doc.cxml"), options);
			w.WriteStartElement("Root");
			w.WriteAttr("Name", "pump");
			w.WriteAttr("Type", DataType.LREAL);
			w.WriteStartElement("Child");
			w.WriteAttr("Type", "bogus");
			w.WriteEndElement();
			w.WriteEndElement();
			w.Close();
			// The cast uses None, Compressed and Encrypted as indexes 0, 1 and 2. For None, the
			// requested .cxml name is changed to .xml.
			Assert.Equal(new[] { ".xml", ".cxml", ".exml" }[(int)options], Path.GetExtension(w.FilePath));
			string raw = File.ReadAllText(w.FilePath);
			// Only compressed output begins with "PK", the ZIP signature. Encrypted output must
			// not show the root tag as plain text.
			Assert.Equal(options == XmlOptions.Compressed, raw.StartsWith("PK"));
			Assert.True(options != XmlOptions.Encrypted || !raw.Contains("<Root"));

			var events = new List<IXmlReaderEventArgs>();
			XmlTextReaderEx r = XmlTextReaderEx.Create(w.FilePath);
			// Problems are collected from events here, so an invalid attribute can be checked
			// without the reader throwing.
			r.ReaderEvent += (s, e) => events.Add(e);
			r.MoveToContent();
			Assert.Equal("pump", r.AttrToString("Name"));
			Assert.Equal(DataType.LREAL, r.AttrToDataType("Type"));
			Assert.Equal("Child", r.FirstChild());
			// The value "bogus" reads back as Invalid. It raises the single error event checked
			// below.
			Assert.Equal((DataType)DataType.Types.Invalid, r.AttrToDataType("Type"));
			Assert.Null(r.NextChild());
			r.Close();
			Assert.True(events.Count == 1 && events[0].IsError);
			Assert.Contains("'bogus' of the attribute 'Type' is not a valid DataType", events[0].Message);
		}

		XmlTextReaderEx2 r2 = XmlTextReaderEx2.Create(Path.Combine(dir, "doc.xml"));
		// With Name on the ignore list, HasAttribute reports the attribute as absent, while Type
		// is still seen.
		r2.AttributesToIgnore = new StringDictionary { { "Name", "" } };
		r2.MoveToContent();
		Assert.False(r2.HasAttribute("Name"));
		Assert.True(r2.HasAttribute("Type"));
		r2.Close();

		// With automatic backups on, the file overwritten is kept as "Backup of <name>".
		ToolboxGlobal.Values["Application\\System\\AutoBackup"] = true;
		XmlTextWriterEx.Create(dir, "doc.xml").Close();
		// The setting is turned off straight after the write so that later writes make no backups.
		// The backup must still hold the earlier content that contains "pump".
		ToolboxGlobal.Values["Application\\System\\AutoBackup"] = false;
		Assert.Contains("pump", File.ReadAllText(Path.Combine(dir, "Backup of doc.xml")));
		Directory.Delete(dir, true);
	}

	[Fact]
	public void ObjectDocumentsReadBackAndVersionsAreChecked()
	{
		string dir = NewDir();
		string text = XmlDocWriterEx.WriteToString(SampleSchema());
		Assert.StartsWith("<?xml", text);
		var fromString = XmlDocReaderEx.ReadString(text, null, new CompareSchema("", "", "", ""), null);
		// The schema is read into an empty instance and written again. The text must match
		// exactly, so the round trip loses no field.
		Assert.Equal(text, XmlDocWriterEx.WriteToString(fromString));

		// WriteToFile follows the application's XML settings.
		ToolboxGlobal.Values[XMLApplicationSettings.XMLSettingsKey] = XmlOptions.Compressed;
		string path = XmlDocWriterEx.WriteToFile(SampleSchema(), Path.Combine(dir, "schema.xml"));
		ToolboxGlobal.Values[XMLApplicationSettings.XMLSettingsKey] = XmlOptions.None;
		// The compressed setting changes the extension even though the name passed in ends in
		// .xml.
		Assert.EndsWith(".cxml", path);
		var fromFile = (CompareSchema)XmlDocReaderEx.ReadFile(path, null, new CompareSchema("", "", "", ""));
		Assert.Equal(text, XmlDocWriterEx.WriteToString(fromFile));

		XmlDocWriter.Version = "4.5.0";
		path = XmlDocWriterEx.WriteToFile(SampleSchema(), path, XmlOptions.None);
		// The version is stamped into the written document and then reset, so later writes are
		// unaffected.
		XmlDocWriter.Version = null;
		// Ignoring the instruction's IdentifierString skips the version check (the XmlCompare tool's case).
		var toIgnore = new StringDictionary { { "IdentifierString", "" }, { "Note", "" } };
		var ignoring = (CompareSchema)XmlDocReaderEx2.ReadFileWithVersion(path, null, new CompareSchema("", "", "", ""), null, toIgnore, "4.0");
		// Note is also on the ignore list, so it stays null. A maximum of 4.0 below the file's
		// 4.5.0 raises no error.
		Assert.Null(((CompareSchemaInterface)ignoring.GetInterfaceCompareSettings("IPump")).Note);
		XmlTextReaderEx2 reader2 = XmlTextReaderEx2.Create(path);
		reader2.AttributesToIgnore = toIgnore;
		new XmlDocReaderEx { MaxVersion = "4.0" }.Read(reader2, new CompareSchema("", "", "", ""));
		reader2.Close();
		// The same call through an explicit reader still records the document's version, 4.5.0,
		// even though the check was skipped.
		Assert.Equal("4.5.0", reader2.DocVersion);
		Assert.NotNull(XmlDocReaderEx.ReadFileWithVersion(path, null, new CompareSchema("", "", "", ""), null, "4.5.0"));
		// A maximum equal to the file's version passes. 4.3.0 is below 4.5.0, so the read throws.
		var e = Assert.Throws<GEException>(() => XmlDocReaderEx.ReadFileWithVersion(path, null, new CompareSchema("", "", "", ""), null, "4.3.0"));
		Assert.Equal(GEExceptionResources.XmlDocVersionGreaterThanMax, e.ExceptionBaseText);
		XmlTextReaderEx reader = XmlTextReaderEx.Create(path);
		// A minimum of 4.6.0 is above the file's 4.5.0, so the read throws.
		e = Assert.Throws<GEException>(() => new XmlDocReaderEx { MinVersion = "4.6.0" }.Read(reader, new CompareSchema("", "", "", "")));
		reader.Close();
		Assert.Equal(GEExceptionResources.XmlDocVersionLessThanMin, e.ExceptionBaseText);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void MissingFileAndMissingAttributeAreReported()
	{
		string missing = Path.Combine(NewDir(), "none.xml");
		var e = Assert.Throws<GEException>(() => XmlDocReaderEx.ReadFile(missing, null, new CompareSchema("", "", "", "")));
		Assert.Equal(GlobalResources.FileNotExists, e.ExceptionBaseText);
		// GetTempFileName creates a real file, so using it as a folder makes file creation fail.
		string file = Path.GetTempFileName();
		e = Assert.Throws<GEException>(() => XmlTextWriterEx.Create(Path.Combine(file, "x.xml")));
		Assert.Equal(GEExceptionResources.FileCreateError, e.ExceptionBaseText);
		File.Delete(file);

		var events = new List<IXmlReaderEventArgs>();
		var schema = (CompareSchema)XmlDocReaderEx.ReadString("<CompareSchema SchemaVersion='1'>\n<Other><Assemblies/></Other>\n</CompareSchema>",
			(s, a) => events.Add(a), new CompareSchema("x", "", "", ""), null);
		Assert.Null(schema.SchemaName);
		Assert.Equal("1", schema.SchemaVersion);
		Assert.Empty(schema.AssemblyNames);
		Assert.Equal(new[] { true, true, true, false }, events.ConvertAll(a => a.IsError));
		Assert.Equal("(1): The required attribute 'SchemaName' of the element 'CompareSchema' is missing.", events[0].Message);
		Assert.Equal("(2): The element 'Other' is not recognized and is skipped.", events[3].Message);
	}
}
