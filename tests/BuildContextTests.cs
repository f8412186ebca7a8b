/*
 * Exercises BuildContext: error reports with a configurable error limit and the build log they go
 * to, pcode revision lookup by record type, and merging of runtime process records by key. Each
 * test makes its context through Create, which sets the global error limit before the context is
 * made. At the end each test deletes the build root folder without recursion, which needs an empty
 * folder, so the log is closed or the context disposed first.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using QuataTro.Automation;
using QuataTro.Util;
using Xunit;

public class BuildContextTests
{
	// A null folder makes a new temporary one.
	static BuildContext Create(int maxErrors, string folder = null)
	{
		ToolboxGlobal.Values["Application\\System\\MaxBuildErrors"] = maxErrors;
		return BuildContext.Create(folder);
	}

	[Fact]
	public void ReportsAreLoggedUntilTheErrorLimit()
	{
		// A folder of its own under the temp path, so the log's place is known and the test can
		// check the folder is left empty.
		BuildContext context = Create(2, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
		string log = Path.Combine(context.BuildRootFolder, "build.log");
		Assert.True(File.Exists(log));
		string notice = null;
		// Only Notice events are kept: the limit message is expected both as a notice and as the
		// thrown exception's text.
		context.ErrorEvent += (s, e) => { if (e.Type == ErrorType.Notice) notice = e.Message; };
		context.ReportError(new TextLocator("a.tre", 3), ErrorType.Error, "bad");
		context.ReportError(null, ErrorType.Warning, "odd");
		context.ReportError(null, ErrorType.Error, "worse");
		// "bad" and "worse" are errors one and two, and the warning does not count, so "worst" is
		// the third error and goes over the limit of 2. The log still shows "worst" as lines[3],
		// so the report is written even though the call throws.
		GEException limit = Assert.Throws<GEException>(() => context.ReportError(null, ErrorType.Error, "worst"));
		Assert.Equal(string.Format(ExceptionResources.ErrorLimitExceeded, 2), limit.Message);
		Assert.Equal(limit.Message, notice);
		// A limit of 0 turns the check off: a further error no longer throws.
		context.MaxErrors = 0;
		context.ReportError(null, ErrorType.Error, "no limit");

		// The log is buffered until CloseLog: enough entries push the reports out to the file. Mono keeps
		// a write-only FileStream unshared, so the open log is read through a memory map.
		for (int i = 0; i < 1000; i++)
			context.WriteLogEntry("step " + i);
		string[] lines;
		using (var map = MemoryMappedFile.CreateFromFile(log, FileMode.Open))
			lines = new StreamReader(map.CreateViewStream()).ReadToEnd().Split('\n');
		// Each line ends in type, location and message, separated by commas; a null locator leaves
		// the location empty, and a TextLocator prints as file(line).
		Assert.EndsWith(",Error,a.tre(3),bad", lines[0]);
		Assert.EndsWith(",Warning,,odd", lines[1]);
		Assert.EndsWith(",Error,,worst", lines[3]);
		Assert.EndsWith(",Error,,no limit", lines[4]);
		// Plain entries carry the type Entry and follow the reports in order.
		Assert.EndsWith(",Entry,,step 0", lines[5]);

		// CloseLog(null) is expected to remove the log file, which leaves the folder empty for the
		// delete below.
		context.CloseLog(null);
		Assert.False(File.Exists(log));
		Directory.Delete(context.BuildRootFolder);
	}

	[Fact]
	public void PcodeRevisionsByRecordType()
	{
		BuildContext context = Create(0);
		ushort major, minor;
		Assert.False(context.GetPcodeRevs(0, out major, out minor));
		Assert.True(context.AddPcodeMajorMinorRevInfo(3, 5, 1));
		// Revisions stored for record type 3 read back as major 5, minor 1.
		Assert.True(context.GetPcodeRevs(3, out major, out minor));
		Assert.Equal(new ushort[] { 5, 1 }, new[] { major, minor });
		// Type 1, below the stored type 3, succeeds with 0.0; type 4, above it, fails, as does
		// type 0.
		Assert.True(context.GetPcodeRevs(1, out major, out minor));
		Assert.Equal(new ushort[] { 0, 0 }, new[] { major, minor });
		Assert.False(context.GetPcodeRevs(4, out major, out minor));
		// Disposing the context releases the log, so the folder can be deleted.
		context.Dispose();
		Directory.Delete(context.BuildRootFolder);
	}

	[Fact]
	public void RuntimeProcessesMergeByKey()
	{
		BuildContext context = Create(0);
		context.AddRuntimeProcess("XOPER", 1, new[] { "a.pcd" });
		context.AddRuntimeProcess("XOPER", 2, new[] { "b.pcd" });
		// Same name and number as the first call: its files are appended to that record in order,
		// so no third record is made.
		context.AddRuntimeProcess("XOPER", 1, new[] { "c.pcd", "d.pcd" });
		IRuntimeProcessRecord[] records = context.RuntimeProcessRecords;
		Assert.Equal(2, records.Length);
		Assert.Equal(new[] { "a.pcd", "c.pcd", "d.pcd" }, records[0].PcodeFiles.Cast<string>());
		Assert.Equal(new[] { "b.pcd" }, records[1].PcodeFiles.Cast<string>());
		// An empty name throws ArgumentException, a null file list ArgumentNullException.
		Assert.Throws<ArgumentException>(() => context.AddRuntimeProcess("", 1, new string[0]));
		Assert.Throws<ArgumentNullException>(() => context.AddRuntimeProcess("XOPER", 1, null));
		context.Dispose();
		Directory.Delete(context.BuildRootFolder);
	}
}
