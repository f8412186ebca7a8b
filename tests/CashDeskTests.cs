/*
 * Tests the global Util helpers and their companions: a logger and error handler driven by a
 * settings file, process launching, a static method called by name, an output proxy and an INI
 * file. The logger reads DebugMode from settings.xml in an app-data store folder and writes one
 * log file per day. Log rewrites that setting and removes the day's file, so each check starts
 * from nothing. Temporary files go in m_dir, a fresh folder per test instance that Dispose removes
 * with its contents. The launching tests call /bin programs and so need a Unix system.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// test.sh gives the run a fresh HOME, so the app-data folders below are the test's own.
public class CashDeskTests : IDisposable
{
	static readonly string AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
	/// <summary>
	/// The store folder the logger takes its settings from and puts its log folder in.
	/// </summary>
	static readonly string Store = Path.Combine(AppData, "LSC", "Local Store");
	readonly string m_dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cashdesk-" + Guid.NewGuid().ToString("N"))).FullName;

	public void Dispose()
	{
		Directory.Delete(m_dir, true);
	}

	/// <summary>Sets DebugMode in the logger's settings file and returns today's log file, emptied.</summary>
	static string Log(string debugMode)
	{
		Directory.CreateDirectory(Store);
		File.WriteAllText(Path.Combine(Store, "settings.xml"), "<config><DebugMode>" + debugMode + "</DebugMode></config>");
		string log = Path.Combine(Store, "log", DateTime.Now.ToString("yyyy-MM-dd") + ".log");
		// File.Delete does not fail on a missing file, so this also works on the first call.
		File.Delete(log);
		return log;
	}

	[Fact]
	public void LoggerWritesOnlyInDebugModeAndErrorHandlerLogsExceptions()
	{
		string log = Log("0");
		// With DebugMode 0 nothing is written, not even an empty log file.
		Logger.getInstance().info("quiet");
		Assert.False(File.Exists(log));

		log = Log("1");
		DateTime before = DateTime.Now;
		// The expected text "hello a  3" shows the arguments joined by single spaces, with the
		// null argument as an empty word, hence the two spaces.
		Logger.getInstance().warn("hello", new[] { "a", null }, 3);
		DateTime after = DateTime.Now;
		// An entry holds the [BACK][WARNING] tags, a timestamp, a source of the form
		// QuataTro.Util|name|number, then the message.
		Match entry = Regex.Match(File.ReadAllText(log), @"\[BACK\]\[WARNING\] (\S+ \S+) QuataTro\.Util\|\w+\|\d+ hello a  3");
		Assert.True(entry.Success);
		DateTime stamp = DateTime.ParseExact(entry.Groups[1].Value, "yyyy/MM/dd HH:mm:ss:fff", CultureInfo.InvariantCulture);
		// The stamp has millisecond precision, so it must fall between clock readings taken just
		// before and just after the call.
		Assert.InRange(stamp, before.AddMilliseconds(-1), after);

		// handle writes ERROR entries into the same day's file, with the exception's message and
		// its ToString.
		ErrorHandler.getInstance().handle(new InvalidOperationException("boom"));
		ErrorHandler.getInstance().handle(new Win32Exception(2, "gone"));
		// An unparsable date gives "" rather than throwing, and the FormatException it caused is
		// expected in the log.
		Assert.Equal("", global::Util.GetFormattedDate("not a date"));
		string text = File.ReadAllText(log);
		Assert.Contains("[BACK][ERROR]", text);
		Assert.Contains("MESSAGE:  boom TO_STRING:  System.InvalidOperationException: boom", text);
		Assert.Contains("MESSAGE:  gone", text);
		Assert.Contains("System.FormatException", text);
	}

	[Fact]
	public void ProcessLaunching()
	{
		Assert.Equal("a b\n", global::Util.RunApplicationAndGetOutput("/bin/echo", "a b"));
		// a tool that writes more than a pipe holds to its error stream
		string output = null;
		// Run on a background thread with a 30 s join, so a hang shows up as a failure. The 50000
		// lines on stderr must be drained while only stdout ("done") is returned.
		var thread = new Thread(() => output = global::Util.RunApplicationAndGetOutput("/bin/sh", "-c \"seq 1 50000 >&2; echo done\"")) { IsBackground = true };
		thread.Start();
		Assert.True(thread.Join(30000));
		Assert.Equal("done\n", output);
		// The expected text shows the two arguments joined without a space. Run from m_dir further
		// down, the same call returns "".
		Assert.Equal("Arguments:DriversList\nCount:1\nLength:11\nDIV\n", global::Util.RunCmd32("Drivers", "List"));
		// Only arguments with spaces get quotes.
		Assert.Equal("a \"b c\" d", global::Util.SplitArguments(new[] { "a", "b c", "d" }));

		string waited = Path.Combine(m_dir, "waited"), admin = Path.Combine(m_dir, "admin");
		// Returns after the shell has written the file, so the file can be checked at once.
		global::Util.RunApplicationAndWaitForExit("/bin/sh", "-c \"echo w > " + waited + "\"", true);
		Assert.True(File.Exists(waited));
		// This call is not waited for, so the loop polls for the file up to 100 times 50 ms, or 5
		// s.
		global::Util.RunAsAdministrator("/bin/sh", new[] { "-c", "echo a > " + admin });
		for (int i = 0; i < 100 && !File.Exists(admin); i++)
			System.Threading.Thread.Sleep(50);
		Assert.True(File.Exists(admin));

		// a program of a name of its own, so that only it is killed
		string name = "qtk" + Guid.NewGuid().ToString("N").Substring(0, 8), program = Path.Combine(m_dir, name);
		File.Copy("/bin/sleep", program);
		using (Process process = Process.Start(program, "60"))
		{
			// KillProcess takes the bare process name, not a path.
			global::Util.KillProcess(name);
			Assert.True(process.WaitForExit(5000));
		}

		// missing programs: empty output
		Log("1");
		Assert.Equal("", global::Util.RunApplicationAndGetOutput(Path.Combine(m_dir, "missing"), ""));
		string cwd = Environment.CurrentDirectory;
		// The working directory is process-wide, so try/finally restores it before m_dir is
		// deleted.
		Environment.CurrentDirectory = m_dir;
		try
		{
			Assert.Equal("", global::Util.RunCmd32("Drivers", "List"));
		}
		finally
		{
			Environment.CurrentDirectory = cwd;
		}
	}

	[Fact]
	public void RunningAsAdministratorIsRoot()
	{
		// On Unix, administrator means running as root.
		Assert.Equal(Environment.UserName == "root", global::Util.RunningAsAdministrator());
	}

	public class Drive
	{
		public string Name { get; set; }
		/// <summary>
		/// Left null for one item, to see how ConvertToListDictionary writes a missing value.
		/// </summary>
		public int? Size { get; set; }
	}

	[Fact]
	public void ConvertToListDictionaryGivesOneDictionaryPerItem()
	{
		var result = global::Util.ConvertToListDictionary(new List<Drive> { new Drive { Name = "C", Size = 5 }, new Drive { Name = "D" } });
		Assert.Equal(2, result.Count);
		// Each property becomes a string entry, null becomes "", and every dictionary also gets a
		// DIV entry.
		Assert.Equal(new Dictionary<string, string> { { "Name", "C" }, { "Size", "5" }, { "DIV", "DIV" } }, result[0]);
		Assert.Equal(new Dictionary<string, string> { { "Name", "D" }, { "Size", "" }, { "DIV", "DIV" } }, result[1]);
	}

	[Fact]
	public void RemoveLORRILIAAppDataFolder()
	{
		string folder = Path.Combine(AppData, "LORRILIA");
		Directory.CreateDirectory(Path.Combine(folder, "sub"));
		File.WriteAllText(Path.Combine(folder, "sub", "f"), "x");
		// The folder goes with its contents. The second call, on a folder that is gone, must not
		// throw.
		global::Util.RemoveLORRILIAAppDataFolder();
		Assert.False(Directory.Exists(folder));
		global::Util.RemoveLORRILIAAppDataFolder();
	}

	[Fact]
	public void InvokeMethodCallsAStaticMethodByName()
	{
		// The result is the list the static method returns, read as rows of string dictionaries; a
		// null argument array calls the method with no parameters.
		Assert.Equal("all", Lib.InvokeMethod("QuataTro.Util.Tests", "Inventory", "All", null)[0]["item"]);
		Assert.Equal("x", Lib.InvokeMethod("QuataTro.Util.Tests", "Inventory", "Find", new object[] { "x" })[0]["item"]);
		// Failures come back as a single row with an ERRO key, not as an exception. The expected
		// text names the class even when only the method is missing.
		Assert.Equal("Class #Nope# does not exist.", Lib.InvokeMethod("QuataTro.Util.Tests", "Nope", "All", null)[0]["ERRO"]);
		Assert.Equal("Class #Inventory# does not exist.", Lib.InvokeMethod("QuataTro.Util.Tests", "Inventory", "Nope", new object[] { "x" })[0]["ERRO"]);
	}

	[Fact]
	public void OutputProxySendsToItsMethod()
	{
		var lines = new List<string>();
		// SendStringMethod is static, so it is reset to null at once; with it null, WriteLine
		// sends nothing.
		OutputProxy.SendStringMethod = lines.Add;
		new OutputProxy().WriteLine("one");
		OutputProxy.SendStringMethod = null;
		new OutputProxy().WriteLine("two");
		Assert.Equal(new[] { "one" }, lines);
	}

	[Fact]
	public void IniFileWritesAndReadsValues()
	{
		var ini = new IniFile(Path.Combine(m_dir, "a.ini"));
		// A missing file or key reads as "".
		Assert.Equal("", ini.IniReadValue("Main", "Key"));
		ini.IniWriteValue("Main", "Key", "one");
		ini.IniWriteValue("Other", "Key", "three");
		// Section and key names ignore case: this write replaces "one", and a read with other
		// casing finds "two".
		ini.IniWriteValue("main", "KEY", "two");
		Assert.Equal("two", ini.IniReadValue("MAIN", "key"));
		Assert.Equal("three", ini.IniReadValue("Other", "Key"));
		Assert.Equal("", ini.IniReadValue("Main", "missing"));
	}
}

namespace QuataTro.Util.Tests
{
	/// <summary>Called by name through Lib.InvokeMethod (namespace = assembly name).</summary>
	public static class Inventory
	{
		public static List<Dictionary<string, string>> All()
		{
			// Both methods return the same shape, one row with an "item" key.
			return Find("all");
		}

		public static List<Dictionary<string, string>> Find(string item)
		{
			return new List<Dictionary<string, string>> { new Dictionary<string, string> { { "item", item } } };
		}
	}
}
