/*
 * Tests the rsp Util helpers: running a command for success or for its exit code, writing and
 * reading key=value property files, and remapping a Program Files path to Program Files (x86)
 * through environment variables. Each test instance works in its own temp folder, which Dispose
 * deletes.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;
using RspUtil = ixvevo.alberix.rsp.Util;

public class RspTests : IDisposable
{
	readonly string m_dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rsp-" + Guid.NewGuid().ToString("N"))).FullName;

	public void Dispose()
	{
		Directory.Delete(m_dir, true);
	}

	[Fact]
	public void RunCommandAndGetItsExitCode()
	{
		string file = Path.Combine(m_dir, "ran");
		Assert.True(RspUtil.RunCommand("/bin/sh", "-c \"echo x > " + file + "\""));
		Assert.True(File.Exists(file));
		Assert.Equal(3, RspUtil.RunCommandGetExitCode("/bin/sh", "-c \"exit 3\""));
		// A program that cannot be started gives false, or -1 as exit code, instead of throwing.
		Assert.False(RspUtil.RunCommand(Path.Combine(m_dir, "missing"), ""));
		Assert.Equal(-1, RspUtil.RunCommandGetExitCode(Path.Combine(m_dir, "missing"), ""));

		// a child that writes more than a pipe holds to both streams runs to its end
		int code = 0;
		// Full pipes on both streams would block the child if they were not drained, so the call
		// must end within 30 s and still report exit code 4.
		Assert.True(EndsInTime(() => code = RspUtil.RunCommandGetExitCode("/bin/sh", "-c \"seq 1 50000; seq 1 50000 >&2; exit 4\"")));
		Assert.Equal(4, code);
		string loud = Path.Combine(m_dir, "loud");
		bool ran = false;
		Assert.True(EndsInTime(() => ran = RspUtil.RunCommand("/bin/sh", "-c \"seq 1 50000; seq 1 50000 >&2; echo x > " + loud + "\"")));
		Assert.True(ran);
		Assert.True(File.Exists(loud));
	}

	/// <summary>Runs the call on a background thread; false if it has not ended within 30 seconds.</summary>
	static bool EndsInTime(Action call)
	{
		var thread = new Thread(() => call()) { IsBackground = true };
		thread.Start();
		return thread.Join(30000);
	}

	[Fact]
	public void PropertyFileWrittenIsReadBack()
	{
		string file = Path.Combine(m_dir, "a.properties");
		// The value is everything after the first '=', so "a=1=x" gives "1=x". Keys match whole,
		// so "a" does not pick up "ab=2".
		Assert.True(RspUtil.WritePropFile(file, new[] { "ab=2", "a=1=x", "empty=" }));
		Assert.Equal("1=x", RspUtil.getPropertyFromFile(file, "a"));
		Assert.Equal("2", RspUtil.getPropertyFromFile(file, "ab"));
		Assert.Equal("", RspUtil.getPropertyFromFile(file, "empty"));
		// A missing key gives null, while an empty value gives "".
		Assert.Null(RspUtil.getPropertyFromFile(file, "missing"));

		// written again: the old lines are gone
		Assert.True(RspUtil.WritePropFile(file, new[] { "a=9" }));
		Assert.Equal("9", RspUtil.getPropertyFromFile(file, "a"));
		Assert.Null(RspUtil.getPropertyFromFile(file, "ab"));

		// A missing file gives null, and a folder that does not exist makes WritePropFile return
		// false.
		Assert.Null(RspUtil.getPropertyFromFile(Path.Combine(m_dir, "missing"), "a"));
		Assert.False(RspUtil.WritePropFile(Path.Combine(m_dir, "missing", "a.properties"), new[] { "a=1" }));
	}

	[Fact]
	public void ProgramFilesIsRemappedToProgramFilesX86()
	{
		string pf = Path.Combine(m_dir, "Program Files"), pf86 = Path.Combine(m_dir, "Program Files (x86)");
		string app = Path.Combine(pf, "Vendor", "App");
		string oldPf = Environment.GetEnvironmentVariable("ProgramFiles"), oldPf86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
		try
		{
			Environment.SetEnvironmentVariable("ProgramFiles", pf);
			Environment.SetEnvironmentVariable("ProgramFiles(x86)", pf86);
			Assert.Equal(Path.Combine(pf86, "Vendor", "App"), RspUtil.replaceProgramFilesWProgramFilesX86(app));
			// Paths outside ProgramFiles come back unchanged.
			Assert.Equal(m_dir, RspUtil.replaceProgramFilesWProgramFilesX86(m_dir));

			// a 32-bit system has no ProgramFiles(x86)
			Environment.SetEnvironmentVariable("ProgramFiles(x86)", null);
			Assert.Equal(app, RspUtil.replaceProgramFilesWProgramFilesX86(app));
		}
		finally
		{
			// These variables are process-wide, so they are restored in finally.
			Environment.SetEnvironmentVariable("ProgramFiles", oldPf);
			Environment.SetEnvironmentVariable("ProgramFiles(x86)", oldPf86);
		}
	}
}
