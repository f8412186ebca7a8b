using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Ixvevo.San.SanXpert
{
    public sealed class SanXpertConfig
    {
        #region Exception catching
        public const int ERROR_PRINT_CANCELED   = 63;
        public const int ERROR_SPL_NO_STARTDOC  = 3003;
        #endregion Exception catching

        #region SanXpert resource paths
        /// <summary> The customer tree root dir</summary>
        private static String m_strCustomersDir;
        /// <summary>The Workspace Tree doc Object lives here</summary>
        private static String m_strWorkspaceTree;
        /// <summary>The parts repository</summary>
        private static String m_strPartsDir;
        /// <summary>Root of report resources directory tree</summary>
        private static String m_strReportsResourceDir;
        /// <summary> contains top level reports</summary>
        private static String m_strConsReportsDir;
        /// <summary> contains top level report templates</summary>
        private static String m_strConsTemplatesDir;
        /// <summary> contains auto-add pages for reports</summary>
        private static String m_strConsAutoAddDir;
        /// <summary> root of directory tree for storing empty reports</summary>
        private static String m_strConsEmptyRepsDir;
        /// <summary>Install Dir</summary>
        private static String m_strSanXpertRootDir;
        /// <summary>The Sandata Schema file</summary>
        private static String m_strSanSchemaFile;
        /// <summary>The CustomerInfo Schema file</summary>
        private static String m_strCISchemaFile;
        /// <summary>Where to find San Design Stencils</summary>
        private static String m_strStencilsDir;
        /// <summary>Where the SANXpert log file lives</summary>
        private static String m_strLogFileRel;
        /// <summary>Where the SANXpert Metrics file lives</summary>
        private static String m_strMetricsFileRel;
        /// <summary>where the device & paths Reports live</summary>
        private static String m_strDevReportsDir;
        /// <summary> root of directory tree for Device & Paths templates</summary>
        private static String m_strDevTemplatesDir;
        #endregion SanXpert resource paths

        #region SanXpert file names
        /// <summary>
        /// A Sandata device library directory
        /// </summary>
        public static readonly String SanDevicesDirName = "SanDevices";

        /// <summary>
        /// Library of XML only SAN & Attributes files 
        /// </summary>
        public static readonly String SanDevicesXmlDirName = "SanDevicesXml";

        /// <summary>
        /// Customers directory - contains cutomers and their directory trees
        /// </summary>
        public static readonly String CustomersDirName = "Customers";

        /// <summary>
        /// Top level directory for all reports
        /// </summary>
        public static readonly String ReportsDirName = "Reports";

        /// <summary>
        /// Topology template and report directory
        /// </summary>
        public static readonly String ReportsTopologyDirName = Path.Combine(ReportsDirName, "Topology");

        /// <summary>
        /// name of directory containing individual template fragments
        /// </summary>
        public static String ConsTemplatesDirName = "Consolidated Templates";

        /// <summary>
        /// name of sub directory containing consolidated template sections to be shared
        /// by multiple templates and also used for empty template content.
        /// </summary>
        public static String ConsReportsDirName = "Consolidated Reports";

        /// <summary>
        /// Relative path of the consolidated reports directory
        /// </summary>
        public static String ConsolidatedReportsDirName = Path.Combine(ReportsDirName, ConsReportsDirName);

        /// <summary>
        /// Top level directory that contains the SANViewer & documentation
        /// </summary>
        public static readonly String SanViewerDirName = "SanViewer";

        /// <summary>
        /// Names of sub directories that are generated from the devices that have been imported.
        /// Using shorthand notation: [Authority]/[data]
        /// </summary>
        public static String[] AttrRptSubDirs = { 
                "Host", 
                "Infrastructure", 
                "Storage", 
                "GenericPort"
                           };

        /// <summary>
        /// Top level directory for each customer's report directory
        /// Shorthand notation: [Customer]/[Customer Reports]
        /// </summary>
        public static readonly String CustReportsDirName = "Customer Reports";

        /// <summary>
        /// Root directory of Customer documentation tree
        /// </summary>
        public static String CustDocsDirName = "CustomerDocs";
        /// <summary>
        /// Notes File name
        /// </summary>
        public static readonly String NotesFileName = "Notes.xml";

        /// <summary>
        /// Parts File name
        /// </summary>
        public static readonly String PartsFileName = "parts.xml";

        /// <summary>
        /// XP Mappings File name
        /// </summary>
        public static readonly String XpMappingsFileName = "XPMappings.xml";

        /// <summary>
        /// Drive Sizes File name
        /// </summary>
        public static readonly String DriveSizeFileName = "Drives.xml";

        /// <summary>
        /// San.xml
        /// </summary>
        public static readonly String SanFileName = "San.xml";

        /// <summary>
        /// LUNList.xml
        /// </summary>
        public static readonly String LunListFileName = "LUNList.xml";

        /// <summary>
        /// Where the Customer information is saved
        /// </summary>
        public static readonly String CustomerFileName = "Customer.xml";

        /// <summary>
        /// Where the sanviewer projects are stored
        /// </summary>
        public static readonly String SanProjectsDirName = "SanProjects";

        /// <summary>
        /// Top Level directory contains firmware XML for specific devices 
        /// </summary>
        public static readonly String FirmwareVersionsFileName = "FirmwareVersions.xml";

        /// <summary>
        /// name of the design bin
        /// </summary>
        public static readonly String DesignBinFileName = "design.bin";

        /// <summary>
        /// name of the master design config file created on import only - never modified
        ///  used to create DEVICE / TOPOLOGY file sets
        /// </summary>
        public static readonly String BaseDesignFileName = "base.xml";
        
        /// <summary>
        /// Tools directory
        /// </summary>
        public static readonly String ToolsDir = "Tools";

        /// <summary>
        /// SANConversion Errors file
        /// </summary>
        public static readonly String SanTranErrLogFileName = "SANTranErrorLog.xml";

        #endregion SanXpert file names

        #region Generic directory names

        /// <summary>
        /// Declaration order matters: DeviceReportsDirName below is built from DevReportsDirName in
        /// a field initializer. A name still null at that point makes Path.Combine throw inside the
        /// type initializer.
        /// </summary>
        public static String DevTemplatesDirName = "Device Templates";

        public static String DevReportsDirName = "Device Reports";

        /// <summary>
        /// name of directory containing custom device & path reports - available for editing. <see cref="ConsReportsDirName"/> contains fragments.
        /// </summary>
        public static String DeviceReportsDirName = Path.Combine(ReportsDirName, DevReportsDirName);

        #endregion Generic Directory names

        /// <summary>
        /// only static members
        /// </summary>
        private SanXpertConfig()
        {
            // constructor for SanXpertConfig
        }

        /// <summary>
        /// Static field initializers run first, in textual order, so the directory names used here
        /// are already set. Each path is derived once: assigning ConsReportsDirName,
        /// DevReportsDirName or the other non-readonly names afterwards doesn't change the paths
        /// built here.
        /// </summary>
        static SanXpertConfig()
        {
            // Get C:\Program Files\Velvito-Calmelix\SANXpert
            String strSanXpert = @"C:\Program Files\Velvito-Calmelix\SANXpert";

            #region locate Sanxpert install

            // Read the installation location from the registry
            try
            {
                // The install root is read from HKLM under SwKey + MasterKey. If the key is
                // absent, OpenSubKey returns null and the next line throws. The empty catch then
                // keeps the default install path.
                using (RegistryKey hMetricKey =
                    Registry.LocalMachine.OpenSubKey(RegistryKeys.SwKey + RegistryKeys.MasterKey))
                {
                    // A value that isn't a string comes back null here, and an empty string makes
                    // the index below -1. Both throw, so the default install path is kept.
                    String strPath = hMetricKey.GetValue("Root") as String;

                    int iLength = strPath.Length;
                    // Strip one trailing separator so the concatenations below don't yield a
                    // doubled one. For example, "D:\Apps\SANXpert\" becomes "D:\Apps\SANXpert".
                    if (strPath[iLength - 1] == Path.DirectorySeparatorChar)
                        strPath = strPath.Substring(0, iLength - 1);

                    strSanXpert = strPath;
                }
            }
            catch { }
            // if that failed, go with the default. 
            m_strSanXpertRootDir = strSanXpert;
            m_strSanSchemaFile = Path.Combine(strSanXpert, "Schemas", "SANXml.xsd");

            m_strCISchemaFile = Path.Combine(strSanXpert, "Schemas", "CustomerInfo.xsd");

            #endregion locate Sanxpert install

            #region locate customer directory

            // Get the customers directory.
            UpdateCustTreeLocation();

            // Parts and stencils share the same SanDeviceLibrary directory under the install root.
            m_strPartsDir = strSanXpert + Path.DirectorySeparatorChar + "SanDeviceLibrary";
            m_strStencilsDir = strSanXpert + Path.DirectorySeparatorChar + "SanDeviceLibrary";

            // Get the Sanxpert configuration information folder
            // this is the OEM/CUSTOM configuration directory, not the $User config directory
            m_strReportsResourceDir = strSanXpert + Path.DirectorySeparatorChar + "ReportResources";

            // Report resources live under the install's ReportResources folder, not the customer
            // tree. Templates, auto-add pages and empty reports are subfolders of the consolidated
            // reports dir.
            m_strConsReportsDir = m_strReportsResourceDir + Path.DirectorySeparatorChar + ConsReportsDirName;
            m_strConsTemplatesDir = m_strConsReportsDir + Path.DirectorySeparatorChar + ConsTemplatesDirName;
            m_strConsAutoAddDir = m_strConsReportsDir + Path.DirectorySeparatorChar + @"Design Auto Add";
            // Unlike its sibling paths, this one ends with a separator, so a file name can be
            // appended by plain concatenation.
            m_strConsEmptyRepsDir = m_strConsReportsDir + Path.DirectorySeparatorChar + @"Empty Reports" + Path.DirectorySeparatorChar;

            // Log and metrics paths are kept relative. LogFile and MetricsFile combine them with
            // the install root on each read.
            m_strLogFileRel = Path.Combine("log", "SANXpert.log");
            m_strMetricsFileRel = Path.Combine("log", "SANXpertMetrics.xml");

            // The same DevReportsDirName also forms the relative DeviceReportsDirName under
            // Reports; here it is rooted in the resources folder.
            m_strDevReportsDir = m_strReportsResourceDir + Path.DirectorySeparatorChar + DevReportsDirName;
            m_strDevTemplatesDir = m_strDevReportsDir + Path.DirectorySeparatorChar + DevTemplatesDirName;

            #endregion locate customer directory
        }

        /// <summary>
        /// Updates the CustTreeLocation static variable.
        /// The key "CustTreeLocation" is present when non-default.  If it is present it tells where the root of the Customers directory is.
        /// </summary>
        public static void UpdateCustTreeLocation()
        {
            // The one-argument constructor reads HKCU, while the install root above comes from
            // HKLM. Constructing the atom pulls the key's values at once.
            RegistryAtom MainKey = new RegistryAtom(RegistryKeys.data);
            try
            {
                // A missing or empty value yields the install root. The static constructor stores
                // m_strSanXpertRootDir before calling this, so that fallback is not null.
                m_strCustomersDir = MainKey.GetValue(RegistryKeys.CustTreeLocation, m_strSanXpertRootDir);
            }
            catch
            {
                // On a registry read error the user is told, and the install root is used, as for
                // a missing value.
                MessageBox.Show("Cannot find the registry entry \"" + MainKey.FullPath + "\"", "SANXpert");
                m_strCustomersDir = m_strSanXpertRootDir;
            }
            // The registry value names the parent of Customers, not Customers itself: "D:\Data"
            // gives "D:\Data\Customers", and the default gives the install root plus Customers.
            m_strCustomersDir = Path.Combine(m_strCustomersDir, CustomersDirName);
            // The workspace tree file follows the customers dir. Calling this again after
            // CustTreeLocation changes refreshes both properties together.
            m_strWorkspaceTree = Path.Combine(m_strCustomersDir, "SANXpertWorkspace.Tree");
        }

        /// <summary>
        /// Get the Customer directory
        /// </summary>
        public static String CustomersDir
        {
            get { return m_strCustomersDir;}
        }

        /// <summary>
        /// Get the Workspace Tree Location
        /// </summary>
        public static String WorkspaceTree
        {
            get { return m_strWorkspaceTree; }
        }

        /// <summary>
        /// Get the Device Parts Library
        /// </summary>
        public static String PartsDir
        {
            get { return m_strPartsDir; }
        }

        /// <summary>
        /// Gets the resource directory for the reports.
        /// </summary>
        public static String ReportsResourceDir
        {
            get { return m_strReportsResourceDir; }
        }

        /// <summary>
        /// Gets the templates resource directory for the reports.
        /// </summary>
        public static String ConsTemplatesDir
        {
            get { return m_strConsTemplatesDir; }
        }

        /// <summary>
        /// Gets the auto-add resource directory for the reports.
        /// </summary>
        public static String ConsAutoAddDir
        {
            get { return m_strConsAutoAddDir; }
        }

        /// <summary>
        /// Gets the empty report directory for the "Consolidated..." reports.
        /// </summary>
        public static String ConsEmptyRepsDir
        {
            get { return m_strConsEmptyRepsDir; }
        }

        /// <summary>
        /// Gets the location of the SANXpert installation directory
        /// </summary>
        public static String SanXpertRootDir
        {
            get { return m_strSanXpertRootDir; }
        }
        /// <summary>
        /// Path to the SAN.xsd
        /// </summary>
        public static String SanSchemaFile
        {
            get { return m_strSanSchemaFile; }
        }

        /// <summary>
        /// Path of the CustomerInfo.xsd
        /// </summary>
        public static String CustomerInfoSchemaFile
        {
            get { return m_strCISchemaFile; }
        }

        /// <summary>
        /// Gets the location of the stencils directory
        /// </summary>
        public static String StencilsDir
        {
            get { return m_strStencilsDir; }
        }

        /// <summary>
        /// Gets the location of the Devices and Paths Templates directory
        /// </summary>
        public static String DevTemplatesDir
        {
            get { return m_strDevTemplatesDir; }
        }

        /// <summary>
        /// Gets the full name of the Tools directory in the given customer/project/design.
        /// </summary>
        /// <param name="strCustomer">a customer name</param>
        /// <param name="strProject">a project name</param>
        /// <param name="strDesign">a design name</param>
        /// <returns>the Tools directory</returns>
        public static string GetToolsDirectory(string strCustomer, string strProject, string strDesign)
        {
            // Example: CustomersDir\C1\SanProjects\P1\D1\Tools. Path.Combine throws on a null
            // part, and a rooted part discards everything before it.
            String strDir = Path.Combine(SanXpertConfig.CustomersDir, strCustomer);
            strDir = Path.Combine(strDir, SanXpertConfig.SanProjectsDirName);
            strDir = Path.Combine(strDir, strProject);
            strDir = Path.Combine(strDir, strDesign);
            return Path.Combine(strDir, ToolsDir);
        }

        /// <summary>
        /// Gets a list of valid schemas in the SANXpert Schemas folder
        /// </summary>
        public static List<String> Schemas
        {
            // The list is rebuilt from disk on each access. A missing Schemas folder or a listing
            // error gives an empty list; the error is only traced.
            get
            {
                List<String> strSchemaList = new List<String>();
                String strSchemaPath = Path.Combine(m_strSanXpertRootDir, "Schemas");

                try
                {
                    if (Directory.Exists(strSchemaPath))
                        strSchemaList = FileEx.GetFilesByExt(strSchemaPath, Extensions.XSD, false);
                }
                catch (Exception exc)
                {
                    System.Diagnostics.Trace.WriteLineIf(
                        TraceMonitor.GeneralSwitch.TraceError,
                        "Exception while getting list of schemas: " + exc.Message + "\r" + exc.StackTrace);
                }

                return strSchemaList;
            }
        }

        /// <summary>
        /// Gets the log file name
        /// </summary>
        public static String LogFile
        {
            get { return Path.Combine(m_strSanXpertRootDir, m_strLogFileRel); }
        }

        /// <summary>
        /// Gets the relative path to the log file.
        /// </summary>
        public static String LogFileRel
        {
            get { return m_strLogFileRel; }
        }

        /// <summary>
        /// Gets the metrics file name
        /// </summary>
        public static String MetricsFile
        {
            get { return Path.Combine(m_strSanXpertRootDir, m_strMetricsFileRel); }
        }

        /// <summary>
        /// Gets the relative path to the metrics file.
        /// </summary>
        public static String MetricsFileRel
        {
            get { return m_strMetricsFileRel; }
        }

        /// <summary>
        /// Gets the list of project paths in a customer directory.
        /// Does not do sub-directories.
        /// </summary>
        /// <param name="strCustomerPath">the directory where a customer is</param>
        /// <returns>the project names or null</returns>
        public static String[] GetProjects(String strCustomerPath)
        {
            // Returns null when the customer folder or its SanProjects folder is missing. Returns
            // an empty array when SanProjects has no subfolders.
            String[] strProjects = null;
            if (Directory.Exists(strCustomerPath))
            {
                String[] strDirs;
                String strSanProjectsDir = Path.Combine(strCustomerPath, SanProjectsDirName);
                if (Directory.Exists(strSanProjectsDir))
                {
                    strDirs = Directory.GetDirectories(strSanProjectsDir);

                    strProjects = new String[strDirs.Length];
                    int i = 0;

                    // Each full path goes through FileEx.CondDecodeFileName before its last
                    // segment is taken, so entries are leaf names, not paths.
                    foreach (String strDir in strDirs)
                        strProjects[i++] = Path.GetFileName(FileEx.CondDecodeFileName(strDir));
                }
            }
            return strProjects;
        }

        /// <summary>
        /// Returns the path for the directory belonging to the CustomerDir provided that contains the general contact information report
        /// Shorthand: Customer Name/Customer Reports/
        /// </summary>
        /// <param name="strCustomerDir">a valid customer directory name</param>
        /// <returns>the full path to the Customer's Reports Directory </returns>
        public static String ContactsReportDir(String strCustomerDir)
        { 
            // Only combines the names; the directory is neither checked nor created.
            return Path.Combine(strCustomerDir, CustReportsDirName);
        }
    }
}
