/*
 * Assorted checks: the batch types reject null arguments, MarkVI points sort in a set order,
 * revisions sort in version order and feed upgrade lists, and the device leak checker is driven by
 * a registry flag. Point and Component are minimal implementations of the interfaces these helpers
 * take. The leak test edits HKLM through Mono's file-backed registry and runs the checker's static
 * initializer a second time, so its steps depend on their order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using QuataTro.Automation;
using QuataTro.Util;
using Xunit;

public class QuataTroMiscTests
{
	class Point : IMarkVIIoPoint
	{
		public Point(string name, int byteOffset, int bitOffset, bool simplexOnly)
		{
			Name = name; ByteOffset = byteOffset; BitOffset = bitOffset; SimplexOnly = simplexOnly;
		}
		public int ByteOffset { get; }
		public int BitOffset { get; }
		public bool SimplexOnly { get; }
		public string Name { get; }
	}

	class Component : ISystemComponent
	{
		public Component(string name) { Name = name; }
		public string Name { get; }
		public string WorkingDirectory { get { return ""; } }
	}

	[Fact]
	public void BatchNullArgumentsAreRefused()
	{
		// A null third argument is accepted; only name and description are required.
		var command = new BatchCommand("Build", "Builds the device", null);
		Assert.Equal("name", Assert.Throws<ArgumentNullException>(() => new BatchCommand(null, "d", null)).ParamName);
		Assert.Equal("description", Assert.Throws<ArgumentNullException>(() => new BatchCommand("n", null, null)).ParamName);
		Assert.Equal("deviceName", Assert.Throws<ArgumentNullException>(() => new BatchOperation(true, null, command)).ParamName);
		Assert.Equal("command", Assert.Throws<ArgumentNullException>(() => new BatchOperation(true, "G1", null)).ParamName);
	}

	[Fact]
	public void MarkVIPointsSortByByteBitThenSimplexSuffix()
	{
		// Expected order is by byte, then by bit. The exception is PT_R, PT_S and PT_T: they share
		// byte 2 and come in R, S, T order, although their bits run T, S, R. AB_R, at bit 5,
		// follows them, and PT_2 and PT_1, whose suffixes are not R, S or T, keep their bit order.
		IMarkVIIoPoint[] points =
		{
			new Point("PT_T", 2, 0, true), new Point("L2", 1, 0, false), new Point("AB_R", 2, 5, true), new Point("PT_R", 2, 2, true),
			new Point("L1", 0, 3, false), new Point("PT_2", 3, 0, true), new Point("PT_S", 2, 1, true), new Point("L0", 0, 0, false),
			new Point("PT_1", 3, 1, true),
		};
		MarkVIPointSorter.Sort(points);
		Assert.Equal(new[] { "L0", "L1", "L2", "PT_R", "PT_S", "PT_T", "AB_R", "PT_2", "PT_1" }, points.Select(p => p.Name));
		// The comparer also accepts a plain name; the test expects "L0" and the point L1 to
		// compare equal.
		Assert.Equal(0, new MarkVIPointSorter().Compare("L0", points[1]));
	}

	[Fact]
	public void RevisionsSortInVersionOrder()
	{
		var revisions = new List<RevisionAndCompatCode>
		{
			new RevisionAndCompatCode("V04.10.00", "D"), new RevisionAndCompatCode("V04.03.00C", "C"),
			new RevisionAndCompatCode("V4.9", "E"), new RevisionAndCompatCode(new QuataTro.Util.Version("4.3"), "B"),
		};
		// Numbers compare by value, so 4.9 comes before 04.10.00, and "4.3" equals V04.03.00 with
		// the letter suffix C after it. ToString gives the revision, then the compat code in
		// parentheses.
		string[] ordered = { "V04.03.00(B)", "V04.03.00C(C)", "V4.9(E)", "V04.10.00(D)" };
		revisions.Sort();
		Assert.Equal(ordered, revisions.Select(r => r.ToString()));
		// Reversing first makes the comparer class do real work in the second sort.
		revisions.Reverse();
		revisions.Sort(new RevisionAndCompatCode.RevisionAndCompatCodeComparer());
		Assert.Equal(ordered, revisions.Select(r => r.VerCompatCode_DisplayString));

		var map = new Dictionary<string, QuataTro.Util.Version> { { "B", new QuataTro.Util.Version("V04.05.00") }, { "C", new QuataTro.Util.Version("5") } };
		// Code X has no entry in the map and is left out. The newer codes keep the listed order (C
		// before B), and Version("5") prints as V05.00.00.
		var item = new UpgradableItemConfig("io1", "IO 1", "IO", "A", new QuataTro.Util.Version("V04.03.00"),
			new List<string> { "C", "X", "B" }, null, map, UpgradableItemType.IOModule);
		Assert.Equal("V04.03.00(A)", item.Current_RevisionAndCompatCode.ToString());
		Assert.Equal(new[] { "V05.00.00(C)", "V04.05.00(B)" }, item.Newer_RevisionAndCompatCodes.Select(r => r.ToString()));
		item = new UpgradableItemConfig("io1", "IO 1", "IO", "A", new QuataTro.Util.Version("4.3"), null, null, map, UpgradableItemType.IOModule);
		// A null list of codes gives null, not an empty list.
		Assert.Null(item.Newer_RevisionAndCompatCodes);
	}

	/// <summary>
	/// Keeping this out of line leaves no reference to the dropped component in the test method, so
	/// it can be collected.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void AddDroppedComponent()
	{
		DeviceReferenceLeakChecker.AddWeakReference(new Component("dropped"));
	}

	[Fact]
	public void LeakCheckerListsLiveComponentsWhenFlagged()
	{
		// Mono keeps HKLM under MONO_REGISTRY_PATH, read once at the first HKLM access: use the test folder.
		if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry"));
		// The flag is under Software\<company>\<product> of the running program.
		Assembly exe = Assembly.GetEntryAssembly();
		// Needs the entry assembly to carry company and product attributes.
		string path = "Software\\" + exe.GetCustomAttribute<AssemblyCompanyAttribute>().Company + "\\" + exe.GetCustomAttribute<AssemblyProductAttribute>().Product;
		var kept = new Component("G1");
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey(path))
		{
			// The checker reads the flag once, when the type is first used (here, without the flag).
			key.DeleteValue("CheckDeviceLeaks", false);
			DeviceReferenceLeakChecker.AddWeakReference(kept);
			Assert.Empty(DeviceReferenceLeakChecker.GetOpenDevices());
			// Without the flag, added references are not tracked: no open devices and a null
			// component list.
			Assert.Null(DeviceReferenceLeakChecker.GetInMemoryComponents());

			key.SetValue("CheckDeviceLeaks", 1);
			// Running the type initializer again reads the flag, which is now set.
			typeof(DeviceReferenceLeakChecker).TypeInitializer.Invoke(null, null);
			DeviceReferenceLeakChecker.AddWeakReference(kept);
			AddDroppedComponent();
			// Only the component still referenced by the test is expected; the dropped one is not
			// listed.
			Assert.Equal(new[] { "G1" }, DeviceReferenceLeakChecker.GetOpenDevices());
			Assert.Same(kept, DeviceReferenceLeakChecker.GetInMemoryComponents().Single());
			key.DeleteValue("CheckDeviceLeaks");
			// Mono saves registry changes on a timer 3 s later; one still pending when the process ends
			// can crash Mono's shutdown ("Failed to compare two elements", exit code 1).
			System.Threading.Thread.Sleep(3500);
		}
	}
}
