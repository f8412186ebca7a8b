/*
 * Exercises the configuration layer against a real file system and registry. It covers user
 * settings saved to and loaded from a config file, folder resolution for browsed paths, the CLI
 * status XML log and registry-backed value atoms. It also checks the paths derived from an install
 * root and a customers location. The static constructor stores the root and location before any
 * test runs, and each test instance gets its own temp folder in m_dir, which Dispose deletes
 * recursively.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixvevo.San.SanXpert;
using Ixvevo.San.SanXpert.Util;
using Microsoft.Win32;
using Xunit;

// test.sh gives the run a fresh HOME (HKCU, app data) and MONO_REGISTRY_PATH (HKLM).
public class SanXpertTests : IDisposable
{
	/// <summary>
	/// Several expected folder paths end with this separator, matching the trailing separator that
	/// the tested folder getters return, while file getters return none.
	/// </summary>
	static readonly char Sep = Path.DirectorySeparatorChar;
	/// <summary>
	/// xUnit builds a new instance for each Fact, so every test gets its own folder and no files
	/// are shared; the "N" GUID format keeps the name free of dashes.
	/// </summary>
	readonly string m_dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sanx-" + Guid.NewGuid().ToString("N"))).FullName;

	/// <summary>The install root and customers location, set in the registry before SanXpertConfig's static constructor reads them.</summary>
	static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SANXpert");
	/// <summary>
	/// Customer data sits under a "cust" child of the root, which is why CustomersDir is expected
	/// at Root/cust/Customers.
	/// </summary>
	static readonly string CustLocation = Path.Combine(Root, "cust");

	/// <summary>
	/// Root is stored with a trailing separator, yet SanXpertRootDir is later expected to equal
	/// Root without one.
	/// </summary>
	static SanXpertTests()
	{
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Velvito-Calmelix\SANXpert"))
			key.SetValue("Root", Root + Sep);
		// Uses the same RegistryAtom class tested below; with the default automatic push the value
		// reaches the registry at once.
		new RegistryAtom(RegistryKeys.data).SetValue(RegistryKeys.CustTreeLocation, CustLocation);
	}

	public void Dispose()
	{
		// The recursive delete removes everything a test wrote under m_dir, including folders made
		// inside it.
		Directory.Delete(m_dir, true);
	}

	[Fact]
	public void AppSettingsSavedAreLoadedByANewInstance()
	{
		// Application.LocalUserAppDataPath ends in a per-version folder, and the settings file
		// lives in its parent; deleting it first gives a known state with no file.
		string file = Path.Combine(Directory.GetParent(Application.LocalUserAppDataPath).FullName, "SANXpert.config");
		File.Delete(file);
		// Both calls report false here: the save on a fresh instance with nothing set, and the
		// load with the file just deleted.
		Assert.False(new AppSettings().SaveSettings());
		Assert.False(new AppSettings().LoadSettings());

		var saved = new AppSettings { LastCustomer = "Acme", MainframeSize = new Size(800, 600), ShowPorts = false };
		// A file path is assigned, but the last assertion shows it reads back as its folder with a
		// trailing separator.
		saved.ReportPackageDirBrowsed = Path.Combine(m_dir, "pkg.zip");
		Assert.True(saved.SaveSettings());
		Assert.True(File.Exists(file));

		var loaded = new AppSettings();
		Assert.True(loaded.LoadSettings());
		Assert.Equal("Acme", loaded.LastCustomer);
		Assert.Equal(new Size(800, 600), loaded.MainframeSize);
		Assert.False(loaded.ShowPorts);
		Assert.Equal(m_dir + Sep, loaded.ReportPackageDirBrowsed);
	}

	[Fact]
	public void GetDirectoryKeepsTheFolderOrFallsBackToMyDocuments()
	{
		var settings = new AppSettings();
		string file = Path.Combine(m_dir, "a.txt");
		string myDocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Sep;
		// The file a.txt is never created: GetDirectory keeps a folder that exists even for a
		// missing file, and falls back to My Documents when the folder is missing or the path is
		// empty.
		Assert.Equal(m_dir + Sep, settings.GetDirectory(file));
		Assert.Equal(myDocs, settings.GetDirectory(Path.Combine(m_dir, "missing", "a.txt")));
		Assert.Equal(myDocs, settings.GetDirectory(""));

		// a browsed folder reads back as itself; the import wizard's also sets DirBrowsed
		settings.ImportWizardDirBrowsed = file;
		Assert.Equal(m_dir + Sep, settings.ImportWizardDirBrowsed);
		Assert.Equal(m_dir + Sep, settings.DirBrowsed);
	}

	[Fact]
	public void CliStatusWritesItsStatusLog()
	{
		string file = Path.Combine(m_dir, "status.xml");
		// The timestamp is given as UTC so the serialized value ends in Z and the assertion does
		// not depend on the machine's time zone.
		var status = new CliStatus(file) { TimeStamp = new DateTime(2021, 2, 3, 4, 5, 6, DateTimeKind.Utc) };
		status.AddWarning("w1");
		status.SaveXml();
		XElement log = XDocument.Load(file).Root;
		// With only warnings recorded, the exit status stays Success.
		Assert.Equal("Success", (string)log.Element("ExitStatus"));
		Assert.Equal("2021-02-03T04:05:06Z", (string)log.Element("TimeStamp"));
		Assert.Equal(new[] { "w1" }, log.Element("WarningList").Elements("WarningDescription").Select(e => e.Value));

		// Errors are listed in the order added, and any error turns the exit status to Error; the
		// second SaveXml writes over the first file.
		status.AddError("e1");
		status.AddError("e2");
		status.SaveXml();
		log = XDocument.Load(file).Root;
		Assert.Equal("Error", (string)log.Element("ExitStatus"));
		Assert.Equal(new[] { "e1", "e2" }, log.Element("ErrorList").Elements("ErrorDescription").Select(e => e.Value));

		// a path in a missing folder: no file, no exception
		string missing = Path.Combine(m_dir, "missing", "status.xml");
		new CliStatus(missing).SaveXml();
		Assert.False(File.Exists(missing));
	}

	[Fact]
	public void StringAttributeGivesTheValueOrNull()
	{
		XElement node = XElement.Parse("<a x='1'/>");
		// StringAttribute returns null instead of throwing for a missing attribute, for a null
		// element (it is an extension method), and for a name XName rejects because of the space.
		Assert.Equal("1", node.StringAttribute("x"));
		Assert.Null(node.StringAttribute("y"));
		Assert.Null(((XElement)null).StringAttribute("x"));
		Assert.Null(node.StringAttribute("bad name"));
	}

	[Fact]
	public void RegistryAtomCachesAndWritesBackItsValues()
	{
		// Atoms with the same name share one key under HKCU, which is how the later atoms built
		// here read what this one wrote.
		var atom = new RegistryAtom("atomtest");
		atom.SetValue("Flag", " true");
		atom.SetValue("Name", "abc");
		// Names match regardless of case, and " true" with a leading space still reads as true. An
		// int default asked of the text "abc" comes back as the default 7.
		Assert.True(atom.GetValue("FLAG", false));
		Assert.Equal("abc", atom.GetValue("name", "def"));
		Assert.Equal("def", atom.GetValue("other", "def"));
		Assert.Equal(7, atom.GetValue("name", 7));

		// pushed at once (AutoPushRegistry); a DWord value set outside is pulled by a new atom
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(atom.RootRelPath))
		{
			Assert.Equal("abc", key.GetValue("name"));
			// Values written straight to the key: the new atom reads the DWord as the int 5, the
			// string "1" as true and "yes" as false.
			key.SetValue("Count", 5, RegistryValueKind.DWord);
			key.SetValue("One", "1");
			key.SetValue("Yes", "yes");
		}
		var pulled = new RegistryAtom("atomtest");
		Assert.Equal(5, pulled.GetValue("count", 7));
		Assert.True(pulled.GetValue("one", false));
		Assert.False(pulled.GetValue("yes", true));

		// a second pull refreshes the values
		atom.PullRegistry();
		// atom was built before Count existed, so it sees the value only after this explicit pull.
		Assert.Equal(5, atom.GetValue("count", 7));

		// a value of another kind stays as it is, and every value set is written
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(atom.RootRelPath + "2"))
			key.SetValue("Blob", new byte[] { 1 }, RegistryValueKind.Binary);
		var kinds = new RegistryAtom("atomtest2");
		string[] names = { "a", "b", "c", "d", "e" };
		// With automatic pushing off, SetValue only fills the cache and the single PushRegistry
		// call does all the writing.
		kinds.AutoPushRegistry = false;
		foreach (string name in names)
			kinds.SetValue(name, name);
		kinds.PushRegistry();
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(kinds.RootRelPath))
		{
			Assert.Equal(new byte[] { 1 }, (byte[])key.GetValue("Blob"));
			foreach (string name in names)
				Assert.Equal(name, key.GetValue(name));
		}

		// without AutoPushRegistry the registry changes only on PushRegistry
		atom.AutoPushRegistry = false;
		atom.SetValue("name", "xyz");
		// A fresh atom reads the registry, so it still sees "abc" until PushRegistry runs.
		Assert.Equal("abc", new RegistryAtom("atomtest").GetValue("name", ""));
		atom.PushRegistry();
		Assert.Equal("xyz", new RegistryAtom("atomtest").GetValue("name", ""));

		int calls = 0;
		// OnRegistryChanged is a static event. The count of 1 shows that each
		// NotifyRegistryChanged raises it, and that a handler that has been removed is no longer
		// called.
		RegistryChanged handler = () => calls++;
		RegistryAtom.OnRegistryChanged += handler;
		RegistryAtom.NotifyRegistryChanged();
		RegistryAtom.OnRegistryChanged -= handler;
		RegistryAtom.NotifyRegistryChanged();
		Assert.Equal(1, calls);
	}

	[Fact]
	public void SanXpertConfigPathsSchemasAndProjectsComeFromTheRegistry()
	{
		Assert.Equal(Root, SanXpertConfig.SanXpertRootDir);
		Assert.Equal(Path.Combine(Root, "Schemas", "SANXml.xsd"), SanXpertConfig.SanSchemaFile);
		Assert.Equal(Path.Combine(Root, "Schemas", "CustomerInfo.xsd"), SanXpertConfig.CustomerInfoSchemaFile);
		Assert.Equal(Path.Combine(Root, "log", "SANXpert.log"), SanXpertConfig.LogFile);
		// Folder getters such as ConsEmptyRepsDir end with a separator, while file getters such as
		// LogFile do not.
		Assert.Equal(Path.Combine(Root, "ReportResources", "Consolidated Reports", "Empty Reports") + Sep, SanXpertConfig.ConsEmptyRepsDir);
		Assert.Equal(Path.Combine(Root, "cust", "Customers"), SanXpertConfig.CustomersDir);
		// The three arguments are joined in order under Customers, with SanProjects between the
		// first and second, and Tools appended last.
		Assert.Equal(Path.Combine(Root, "cust", "Customers", "Acme", "SanProjects", "P", "D", "Tools"), SanXpertConfig.GetToolsDirectory("Acme", "P", "D"));

		Directory.CreateDirectory(Path.Combine(Root, "Schemas"));
		foreach (string name in new[] { "a.xsd", "b.XSD", "c.xsdx", "d.txt" })
			File.WriteAllText(Path.Combine(Root, "Schemas", name), "");
		// Only files with the .xsd extension, in any letter case, are listed; .xsdx and .txt are
		// left out. The order is not assumed, hence the sort.
		Assert.Equal(new[] { "a.xsd", "b.XSD" }, SanXpertConfig.Schemas.Select(Path.GetFileName).OrderBy(n => n));

		string customer = Path.Combine(m_dir, "Acme");
		// GetProjects gives null, not an empty list, while SanProjects is missing. Percent escapes
		// in folder names are decoded, so P%202 is listed as "P 2".
		Assert.Null(SanXpertConfig.GetProjects(customer));
		Directory.CreateDirectory(Path.Combine(customer, "SanProjects", "P1"));
		Directory.CreateDirectory(Path.Combine(customer, "SanProjects", "P%202"));
		Assert.Equal(new[] { "P 2", "P1" }, SanXpertConfig.GetProjects(customer).OrderBy(n => n));

		// without a customers location the customers live under the install root
		new RegistryAtom(RegistryKeys.data).SetValue(RegistryKeys.CustTreeLocation, "");
		// Calling UpdateCustTreeLocation applies the changed registry value; the two lines after
		// it restore the usual location for the other tests.
		SanXpertConfig.UpdateCustTreeLocation();
		Assert.Equal(Path.Combine(Root, "Customers"), SanXpertConfig.CustomersDir);
		new RegistryAtom(RegistryKeys.data).SetValue(RegistryKeys.CustTreeLocation, CustLocation);
		SanXpertConfig.UpdateCustTreeLocation();
	}

	[Fact]
	public void ProjectConfigPaths()
	{
		// The display names and folder names differ, so the asserts show that every path is built
		// from the folder names (AcmeDir, P1Dir).
		var config = new ProjectConfig("Acme", "AcmeDir", "P1", "P1Dir");
		string customer = Path.Combine(SanXpertConfig.CustomersDir, "AcmeDir");
		string project = Path.Combine(customer, "SanProjects", "P1Dir");
		Assert.Equal(project, config.ProjectDir);
		Assert.Equal(Path.GetDirectoryName(project), config.ParentOfProjectDir);
		Assert.Equal(Path.Combine(project, "SanDevicesXml"), config.SanDevicesXmlDir);
		// ReportsTopologyDirRel is relative to the project folder, hence the combine.
		Assert.Equal(Path.Combine(project, "Reports", "Topology"), Path.Combine(project, config.ReportsTopologyDirRel));
		Assert.Equal(Path.Combine(project, "UserDefinedReports"), config.UserReportsDir);
		Assert.Equal(Path.Combine(project, "San.xml"), config.SanXmlFile);
		Assert.Equal(Path.Combine(customer, "Customer.xml"), config.CustomerInfoFile);
		Assert.Equal(Path.Combine(customer, "Customer Reports"), config.ContactsReportDir);
		// Reading ContactsReportDir creates the folder as well as returning its path.
		Assert.True(Directory.Exists(config.ContactsReportDir));

		// the contacts folder cannot be made under a file
		File.WriteAllText(Path.Combine(SanXpertConfig.CustomersDir, "AFile"), "");
		var bad = new ProjectConfig("B", "AFile", "P", "P");
		// When the folder cannot be created, both the full and the relative getter return an empty
		// string rather than throwing.
		Assert.Equal("", bad.ContactsReportDir);
		Assert.Equal("", bad.ContactsReportDirRel);
	}

	[Fact]
	public void SmallHelpers()
	{
		// Pattern puts '*' before the extension; NullSafeStr turns null into "" and any other
		// value into its ToString.
		Assert.Equal("*.xsd", Ixvevo.San.SanXpert.Extensions.Pattern(".xsd"));
		Assert.Equal("", StringUtil.NullSafeStr(null));
		Assert.Equal("5", StringUtil.NullSafeStr(5));
	}
}
