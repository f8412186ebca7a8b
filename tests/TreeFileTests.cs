/*
 * Drives the tree-file importer end to end. Each test writes its text to a per-instance temp
 * folder and imports it through a TreeFileImporter bound to a component, then checks the resulting
 * TreeItem tree by rendering it to a compact brace string. Widget is a keyword class that records
 * each widget's first child on the component and adds an entry to the renamed-variables map, which
 * the project import writes out as renamed.csv. Every test shares one ErrorContext, and Reports
 * reduces it to non-info messages so each test can compare the exact warnings and errors it
 * caused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using QuataTro.Automation;
using QuataTro.Util;
using Xunit;
using Version = QuataTro.Util.Version;

public class TreeFileTests : IDisposable
{
	// The caller's side: a component, a controller, and a keyword class of its own.
	public class Component : ISystemComponent
	{
		public string Name => "Dev";
		public string WorkingDirectory { get; set; }
		/// <summary>
		/// Widget fills this in the order widgets are processed, showing which files and nodes
		/// reached the keyword handler.
		/// </summary>
		public List<string> Seen = new List<string>();
	}

	/// <summary>
	/// Implementing IControllerDevice lets a project file's controller settings be applied to this
	/// object; only FramePeriod is checked.
	/// </summary>
	public class Controller : Component, IControllerDevice
	{
		public int FramePeriod { get; set; }
		public IProgramList Programs => null;
	}

	public class Widget : TreeItem
	{
		/// <summary>
		/// The static Keyword gives the node name this class stands for; Widget nodes in the test
		/// text end up in DoProcessTreeFileNodes.
		/// </summary>
		public static string Keyword() => "Widget";
		public override void DoProcessTreeFileNodes(TreeFileImporterContext context)
		{
			((Component)context.Component).Seen.Add(this[0].Name);
			// The stored value contains quotes, so the CSV written later has to double them, as
			// the expected lines of renamed.csv show.
			context.RenamedVariables["New" + this[0].Name] = "Old,\"" + this[0].Name + "\"";
		}
	}

	readonly string dir = Path.Combine(Path.GetTempPath(), "tre" + Guid.NewGuid().ToString("N"));
	readonly ErrorContext errors = new ErrorContext();

	public TreeFileTests() => Directory.CreateDirectory(dir);
	public void Dispose() => Directory.Delete(dir, true);

	string Write(string name, string text)
	{
		string path = Path.Combine(dir, name);
		File.WriteAllText(path, text);
		return path;
	}

	/// <summary>
	/// Renders a node as its name, followed by its children in braces when it has any; for example,
	/// A with children B and C{D} renders as A{B C{D}}.
	/// </summary>
	static string Render(TreeItem item) =>
		item.Name + (item.Count == 0 ? "" : "{" + string.Join(" ", item.Cast<TreeItem>().Select(Render)) + "}");

	/// <summary>
	/// Info items are left out, so only warnings and errors are compared, each as location, space
	/// and message.
	/// </summary>
	string[] Reports() => errors.Items.Where(i => i.Type != ErrorType.Info).Select(i => i.Location + " " + i.Message).ToArray();

	/// <summary>
	/// Every import writes its text to main.tre in dir, so expected messages name that path.
	/// </summary>
	TreeItem Import(string text, Component component = null) =>
		new TreeFileImporter(component ?? new Component()).ImportTreeFile(Write("main.tre", text), errors);

	[Fact]
	public void ImportTreeFile()
	{
		Write("inc.tre", "{Device V04.03.00}\nIncluded{x} Note{\"inc note\"}\n");
		var component = new Component();
		TreeItem root;
		// Type definitions registered while this scope is open are looked up through
		// CurrentThreadTypeDefs, and GetType ignores letter case ("COLOR", "pct").
		using (new CurrentThreadTypeDefs())
		{
			// The text covers joining strings with +, backtick escapes (`" for a quote, `n for a
			// newline), plain and multilingual notes, type definitions, and three includes: one
			// present, one missing and one marked NOERROR. It also holds version conditionals
			// checked against the V04.03.00 header.
			root = Import("\n{Device V04.03.00}\nNote{\"file note\"}\n" +
				"Widget{\"two words \" + \"joined\" Tick{\"say `\"hi`\"`nbye\" \"`\"\"}}\n" +
				"Widget{w2 Single{Note{\"first note\"}}} Multi{Note{E{\"english\"} G{\"deutsch\"}}}\n" +
				"TypeDefs{Color{int{Red{1} Green{2}}} Pct{real{0..100}}}\n" +
				"IncludeTreeFile{inc.tre}\nIncludeTreeFile{missing.tre}\nIncludeTreeFile{gone.tre{NOERROR}}\n" +
				"#ifTBVerAtLeast{4.3.0{New}} #ifTBVerAtLeast{4.3.1{TooNew}} #ifTBVerLessThan{4.3.1{Old}} #ifTBVerLessThan{4.3.0{NotOld}}\n",
				component);
			TypeDef color = CurrentThreadTypeDefs.GetType("COLOR");
			Assert.Equal(DataType.Parse("INT"), color.DataType);
			Assert.Equal("2", color["Green"].Value);
			TypeDef pct = CurrentThreadTypeDefs.GetType("pct");
			// A real range written as low..high sets both limits.
			Assert.True(pct.HasLowerLimit && pct.HasUpperLimit && pct.UpperLimitValue == 100);
			CultureInfo saved = CultureInfo.CurrentCulture;
			// The range is imported under a culture whose decimal separator is a comma, to show
			// that limits are parsed the same whatever the current culture; the finally block
			// restores the culture even if the import throws.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try { Import("{Device V04.03.00}\nTypeDefs{Gain{real{-0.5..2.5}}}\n"); }
			finally { CultureInfo.CurrentCulture = saved; }
			TypeDef gain = CurrentThreadTypeDefs.GetType("gain");
			Assert.Equal(new[] { -0.5, 2.5 }, new[] { gain.LowerLimitValue, gain.UpperLimitValue });
		}
		// Note nodes are folded into their parent's Note, so Single ends up with no children. The
		// included file's Included{x} appears in place, and missing includes add nothing. Of the
		// four conditionals only New (at least 4.3.0) and Old (less than 4.3.1) are true for a
		// V04.03.00 file.
		Assert.Equal("Tree Root Node{Widget{two words joined Tick{say \"hi\"\nbye \"}} Widget{w2 Single} Multi " +
			"TypeDefs{Color Pct} Included{x} New Old}", Render(root));
		// This static holds the version header of the file imported last.
		Assert.Equal("V04.03.00", TreeItem.CurrentFileVersion);
		// A note without language keys is stored under "en", while E and G keys on Note itself are
		// kept as given.
		Assert.Equal("file note", root.Note["en"]);
		Assert.Equal("first note", root[1].FindSubNode("Single").Note["en"]);
		Assert.Equal(new[] { "english", "deutsch" }, new[] { root[2].Note["E"], root[2].Note["G"] });
		Assert.Equal(new[] { "two words joined", "w2" }, component.Seen);
		// Source records the file a node came from, so the included node points at inc.tre.
		Assert.EndsWith("inc.tre", root[4].Source);
		string missing = Path.Combine(dir, "missing.tre");
		// Only missing.tre is reported, located at the include's line in main.tre; gone.tre is
		// silent because of its NOERROR flag.
		Assert.Equal(new[] { Path.Combine(dir, "main.tre") + "(8) The included tree file 'missing.tre' does not exist: " + missing }, Reports());
	}

	[Fact]
	public void ImportFileOfProject()
	{
		// Four device files, each holding one Widget named after the file; the project marks r as
		// read and also lists none.tre, which is never written.
		foreach (string name in new[] { "mainboard", "a", "r", "b" })
			Write(name + ".tre", "{Device V04.03.00}\nWidget{" + name + "}\n");
		string prj = Write("dev.prj", $"{{Project V04.03.00}}\nCtrl{{DevProperties{{SourceFiles{{\"{dir}/mainboard.tre\" \"{dir}/a.tre\" " +
			$"\"{dir}/r.tre\"{{read}} \"{dir}/none.tre\" \"{dir}/b.tre\"}} MarkVISystem{{FramePeriod{{40}}}}}}}}\n");
		var controller = new Controller { WorkingDirectory = dir };

		new TreeFileImporter(controller).ImportFile(prj, errors);

		// r.tre, flagged read, is not imported, and the missing file only produces a report.
		// mainboard is processed after the others even though the project lists it first.
		Assert.Equal(new[] { "a", "b", "mainboard" }, controller.Seen);
		Assert.Equal(40, controller.FramePeriod);
		// This message has no location, hence the leading space from the format in Reports.
		Assert.Equal(new[] { $" The file '{dir}/none.tre' was not found." }, Reports());
		// renamed.csv is written in the controller's working directory with one line per entry:
		// the key in lower case, then the value quoted CSV-style with inner quotes doubled. The
		// lines are sorted because their order in the file is not asserted.
		Assert.Equal(new[] { "newa,\"Old,\"\"a\"\"\"", "newb,\"Old,\"\"b\"\"\"", "newmainboard,\"Old,\"\"mainboard\"\"\"" },
			File.ReadAllLines(Path.Combine(dir, "renamed.csv")).OrderBy(l => l));
	}

	[Fact]
	public void ReadTreeFileVersionAndEncryptedFiles()
	{
		var importer = new TreeFileImporter(new Component());
		// Only the header is read; a leading blank line is skipped, and the suffix after the
		// version digits is kept.
		Assert.Equal("V04.03.00C", importer.ReadTreeFileVersion(Write("v.tre", "\n{Device V04.03.00C}\nA{B}\n"), errors));
		// Content starting with this marker counts as encrypted: both calls return null and each
		// records one error, so the count is 2.
		string secret = Write("s.tre", "EIDAS\u0001\u0002\u0003");
		Assert.Null(importer.ReadTreeFileVersion(secret, errors));
		Assert.Null(importer.ImportTreeFile(secret, errors));
		Assert.Equal($" The encrypted tree file '{secret}' cannot be imported.", Reports()[0]);
		Assert.Contains("GEUtilsW32", Reports()[1]);
		Assert.Equal(2, errors.Errors);
	}

	[Fact]
	public void TypedValuesAndLookups()
	{
		TreeItem vals = Import("{Device V04.03.00}\nVals{I{0x1F} U{4000000000} F{1.5} D{-2.25} B{Yes} S{one two + three `nfour}\n" +
			"L{x y} M{E{hi} G{\"hal\" + \"lo\"}} E{friday} IP{10.0.0.1} T{lfloat}\nBad{abc} Two{1 2}\nBogus{x{nodatatype}}\n" +
			"Path{A{B{C}}}}\n")[0];
		string file = Path.Combine(dir, "main.tre");

		// Hex with 0x, a uint above the int range, and plain decimal reals are all read. Yes reads
		// as true, and + joins string parts while `n becomes a newline; L holds two values, read
		// as a collection.
		Assert.Equal(31, vals.ImportIntValue("I", errors));
		Assert.Equal(4000000000u, vals.ImportUInt32Value("U", errors));
		Assert.Equal(1.5f, vals.ImportFloatValue("F", errors));
		Assert.Equal(-2.25, vals.ImportDoubleValue("D", errors));
		Assert.True(vals.ImportBoolValue("B", errors));
		Assert.Equal("one two three \nfour", vals.ImportStringValue("S", errors));
		Assert.Equal(new[] { "x", "y" }, vals.ImportStringCollection("L", errors).Cast<string>());
		StringDictionary m = vals.ImportMultilingalString("M", errors);
		// The E and G keys of a multilingual value come back as en and de.
		Assert.Equal(new[] { "hi", "hallo" }, new[] { m["en"], m["de"] });
		Assert.Equal(DayOfWeek.Friday, vals.ImportEnumValue("E", errors, typeof(DayOfWeek), DayOfWeek.Monday));
		Assert.Equal(IPAddress.Parse("10.0.0.1"), vals.ImportIPAddress("IP", errors, true, false, null));
		Assert.Equal(DataType.LREAL, vals.ImportDataType("T", errors));
		Assert.Null(vals.FindSubNode("I"));
		// Path segments are separated by '{' and match regardless of letter case, and '*' matches
		// any node at its level.
		Assert.Equal("B", vals.FindSubNode("path{A{b").Name);
		Assert.Equal("C", vals.FindSubNode("Path{*{B{C").Name);
		Assert.Equal("A", vals.FindSubNode("Path{*").Name);
		// The first argument is an exact child count and int.MinValue skips a check. The second
		// limits the depth, and -2 means at most 2 levels, which Path's A{B{C}} chain exceeds.
		Assert.True(vals.FindSubNode("Path").CheckSubNodeExtents(1, 3, errors));
		Assert.Empty(Reports());

		// Each failing read returns its default and adds one report, listed below in call order.
		// Key errors carry the line of the Vals node, while other errors carry the line of the
		// node at fault.
		Assert.Equal(0, vals.ImportIntValue("Bad", errors));
		// The absent key Gone returns the given 7 and is still reported as missing.
		Assert.Equal(7, vals.ImportIntValue("Gone", errors, true, 7));
		Assert.Equal(0u, vals.ImportUInt32Value("Two", errors));
		// The path leads into Bogus, whose child name is then read as a data type name and
		// rejected.
		Assert.Equal(DataType.UNDEFINED, vals.ImportDataType("Bogus{x", errors));
		Assert.Null(vals.FindRequiredSubNode("Path{Z", errors));
		Assert.False(vals.FindSubNode("Path").CheckSubNodeExtents(2, int.MinValue, errors));
		Assert.False(vals.FindSubNode("Path").CheckSubNodeExtents(int.MinValue, -2, errors));
		Assert.Equal(new[] {
			$"{file}(2) Vals: the value of 'Bad' cannot be read: Input string was not in a correct format.",
			$"{file}(2) Vals: the key 'Gone' is missing.",
			$"{file}(2) Vals: the key 'Two' must have exactly one value.",
			$"{file}(5) 'nodatatype' is not a data type.",
			$"{file}(2) The required node 'Path{{Z' cannot be found.",
			$"{file}(6) Path must have exactly 2 child nodes.",
			$"{file}(6) C has 3 sub levels; at most 2 are allowed." }, Reports());
	}

	[Fact]
	public void ExportImportsAgain()
	{
		TreeItem root = Import("{Device V04.03.00}\nTop{Note{\"a note, with spaces\"} \"name with spaces\"{1 2} Leaf}\n" +
			"Multi{Note{E{\"english text\"} G{\"deutscher Text\"}} Sub{x}}\n");
		string path = Path.Combine(dir, "out.tre");
		// The writer takes the kind and version written into the header. A space after each
		// top-level item keeps the items apart, and Close must run before the file is read back.
		var writer = new TreeExportWriter(path, "Device", new Version("4.3.0"));
		foreach (TreeItem item in root)
		{
			item.Export(writer);
			writer.Write(' ');
		}
		writer.Close();

		TreeItem again = new TreeFileImporter(new Component()).ImportTreeFile(path, errors);
		// The round trip keeps names with spaces, nested values and both kinds of note, with no
		// reports.
		Assert.Equal(Render(root), Render(again));
		Assert.Equal("V04.03.00", TreeItem.CurrentFileVersion);
		Assert.Equal(root[0].Note["en"], again[0].Note["en"]);
		Assert.Equal(new[] { "english text", "deutscher Text" }, new[] { again[1].Note["E"], again[1].Note["G"] });
		Assert.Empty(Reports());
	}

	[Fact]
	public void ProcessNoteAndStringSub()
	{
		// E is chosen over G when present. In the result, %D becomes {Device.Name}, %1 becomes
		// {SUB1} and ^ becomes {HAT], while %n and a trailing % stay as written.
		var note = new StringDictionary { { "G", "$$ x" }, { "E", "%D: %1 of %n^2 at 5%" } };
		Assert.Equal("{Device.Name}: {SUB1} of %n{HAT}2 at 5%", ImportHelper.ProcessNote(note));
		note.Remove("E");
		// With only G left, its text starting with $$ comes back empty under NoEquationsPlease and
		// unchanged without it.
		Assert.Equal("", ImportHelper.ProcessNote(note, ImportHelper.ProcessNoteOptions.NoEquationsPlease));
		Assert.Equal("$$ x", ImportHelper.ProcessNote(note));
	}
}
