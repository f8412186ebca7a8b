using System;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Ixvevo.San.SanXpert.Util;

namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// Serializable settings
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// True if something has changed
        /// </summary>
        private bool m_bChanged;

        /// <summary>
        /// File to save settings to
        /// </summary>
        private String strConfigFile;

        /// <summary>
        /// The Application Settings object for use by the application
        /// </summary>
        private static AppSettings m_AppSettings;

        #region Private member variables
        /// <summary>
        /// The last directory that was browsed
        /// </summary>
        private String m_strDirBrowsed;

        /// <summary>
        /// The last directory a vcard was browsed from
        /// </summary>
        private String m_strVcardDirBrowsed;

        /// <summary>
        /// The last directory an export-import operation was browsed from.
        /// </summary>
        private String m_strExportImportDirBrowsed;

        /// <summary>
        /// The last directory an import wizard was browsed from
        /// </summary>
        private String m_strImportWizardDirBrowsed;

        /// <summary>
        /// The last directory that a document export operation was browsed from
        /// </summary>
        private String m_strDocumentDirBrowsed;

        /// <summary>
        /// The last directory a "consolidated..." report export operation was browsed from
        /// </summary>
        private String m_strConsolidatedDirBrowsed;

        /// <summary>
        /// The last directory a report package export operation was browsed from.
        /// </summary>
        private String m_strReportPackageDirBrowsed;

        /// <summary>
        /// The directory used to most recently save or load other file formats
        /// </summary>
        private String m_strOtherFormatsDirBrowsed;

        /// <summary>
        /// The last directory that was browsed for generated wizard logs (for logging)
        /// </summary>
        private String m_strWizardLogDirBrowsed;

        /// <summary>
        /// The main form's location
        /// </summary>
        private Point m_ptMainfrmLocation;

        /// <summary>
        /// The main form's size
        /// </summary>
        private Size m_szMainfrm;

        /// <summary>
        /// The main form was maximized.  It may be located on a monitor that is no
        /// longer operating.
        /// </summary>
        private bool m_maximizedMainfrm;

        /// <summary>
        /// Show virtual paths option
        /// </summary>
        private bool m_bShowVirtualPaths;

        /// <summary>
        /// true when showing switch ports (i.e. false when showing SAN ports)
        /// </summary>
        private bool m_bShowPorts;

        /// <summary>
        /// Whenever the customer is opened or a new customer is created,
        /// the customer is recorded here.
        /// </summary>
        private string m_strLastCustomer;

        /// <summary>
        /// Maximum log file size
        /// </summary>
        private double m_dMaxLogFileSizeMB;

        #endregion Private member variables

        /// <summary>
        /// Constructor
        /// </summary>
        public AppSettings()
        {
            m_bChanged = false;

            m_strDirBrowsed = "";
            m_strVcardDirBrowsed = "";
            m_strExportImportDirBrowsed = "";
            m_strImportWizardDirBrowsed = "";
            m_strDocumentDirBrowsed = "";
            m_strConsolidatedDirBrowsed = "";
            m_strReportPackageDirBrowsed = "";
            m_strOtherFormatsDirBrowsed = "";
            m_strWizardLogDirBrowsed = "";

            // default main form location and size
            m_ptMainfrmLocation = new Point(50, 50);
            m_szMainfrm = new Size(700, 500);
            m_maximizedMainfrm = false;
            m_bShowPorts = true;
            m_bShowVirtualPaths = true;

            m_strLastCustomer = "";

            // build the path to the configuration file
            String strPath = Application.LocalUserAppDataPath;
            int iPos = strPath.LastIndexOf(Path.DirectorySeparatorChar);
            if (-1 != iPos)
                strPath = strPath.Substring(0, iPos);
            strConfigFile = Path.Combine(strPath, "SANXpert.config");

            // default it to 10mb, 10,485,760 bytes
            m_dMaxLogFileSizeMB = 10;
        }

        #region Public Properties
        /// <summary>
        /// Gets/Sets the global AppSettings object shared by the application
        /// </summary>
        public static AppSettings TheAppSettings
        {
            get { return AppSettings.m_AppSettings; }
            set { AppSettings.m_AppSettings = value; }
        }

        /// <summary>
        /// Gets/Sets the saved directory location.
        /// </summary>
        public String DirBrowsed
        {
            get { return m_strDirBrowsed; }
            set
            {
                if (value != m_strDirBrowsed)
                {
                    m_strDirBrowsed = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the saved vCard directory location.  Handling of last directory assumes that
        /// vCard export applies only from a folder to another (not a single contact)
        /// </summary>
        public String VcardDirBrowsed
        {
            get { return GetDirectory(m_strVcardDirBrowsed); }
            set
            {
                value = GetDirectory(value);
                if (value != m_strVcardDirBrowsed)
                {
                    m_strVcardDirBrowsed = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the saved export-import directory location.  
        /// Exporting assumes that only an entire Customer will get exported.
        /// Importing assumes that either a single device or a single SAN design could be imported.
        /// </summary>
        public String ExportImportDirBrowsed
        {
            get { return GetDirectory(m_strExportImportDirBrowsed); }
            set
            {
                value = GetDirectory(value);
                if (value != m_strExportImportDirBrowsed)
                {
                    m_strExportImportDirBrowsed = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the saved import wizard directory location
        /// </summary>
        public String ImportWizardDirBrowsed
        {
            get { return GetDirectory(m_strImportWizardDirBrowsed); }
            set
            {
                value = GetDirectory(value);
                if (value != m_strImportWizardDirBrowsed)
                {
                    m_strImportWizardDirBrowsed = value;
                    m_strDirBrowsed = m_strImportWizardDirBrowsed;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the saved document (SAN or Attr) report directory location
        /// </summary>
        public String DocumentDirBrowsed
        {
            get { return GetDirectory(m_strDocumentDirBrowsed); }
            set
            {
                value = GetDirectory(value);
                if (value != m_strDocumentDirBrowsed)
                {
                    m_strDocumentDirBrowsed = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the saved "Consolidated..." report directory location
        /// </summary>
        public String ConsolidatedDirBrowsed
        {
            get { return GetDirectory(m_strConsolidatedDirBrowsed); }
            set
            {
                value = GetDirectory(value);
                if (value != m_strConsolidatedDirBrowsed)
                {
                    m_strConsolidatedDirBrowsed = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the saved report package directory location
        /// </summary>
        public String ReportPackageDirBrowsed
        {
            get { return GetDirectory(m_strReportPackageDirBrowsed); }
            set
            {
                value = GetDirectory(value);
                if (value != m_strReportPackageDirBrowsed)
                {
                    m_strReportPackageDirBrowsed = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the saved other file formats directory location
        /// </summary>
        public String OtherFormatsDirBrowsed
        {
            get { return GetDirectory(m_strOtherFormatsDirBrowsed); }
            set
            {
                value = GetDirectory(value);
                if (value != m_strOtherFormatsDirBrowsed)
                {
                    m_strOtherFormatsDirBrowsed = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the directory to which wizard logs will be exported
        /// </summary>
        public string WizardLogDirBrowsed
        {
            get { return GetDirectory(m_strWizardLogDirBrowsed); }
            set
            {
                value = GetDirectory(value);
                if (value != m_strWizardLogDirBrowsed)
                {
                    m_strWizardLogDirBrowsed = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the saved main frame location (upper left corner)
        /// </summary>
        public Point MainframeLocation
        {
            get { return m_ptMainfrmLocation; }
            set
            {
                if (value != m_ptMainfrmLocation)
                {
                    m_ptMainfrmLocation = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the saved main frame size
        /// </summary>
        public Size MainframeSize
        {
            get { return m_szMainfrm; }
            set
            {
                if (value != m_szMainfrm)
                {
                    m_szMainfrm = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets whether or not the main frame was maximized
        /// </summary>
        public bool MainframeMaximized
        {
            get { return m_maximizedMainfrm; }
            set
            {
                if (value != m_maximizedMainfrm)
                {
                    m_maximizedMainfrm = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the show virtual paths bool
        /// </summary>
        public bool ShowVirtualPaths
        {
            get { return m_bShowVirtualPaths; }
            set
            {
                if (value != m_bShowVirtualPaths)
                {
                    m_bShowVirtualPaths = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the show ports flag
        /// </summary>
        public bool ShowPorts
        {
            get { return m_bShowPorts; }
            set
            {
                if (value != m_bShowPorts)
                {
                    m_bShowPorts = value;
                    m_bChanged = true;
                }
            }
        }

        /// <summary>
        /// Get/Set the path to the last customer opened or created.  Used to prepopulate
        /// the customer filter.
        /// </summary>
        public string LastCustomer
        {
            get { return m_strLastCustomer; }
            set { if (value != m_strLastCustomer) { m_strLastCustomer = value; m_bChanged = true; } }
        }

        /// <summary>
        /// Gets/Sets the maximum log file size in megabytes.
        /// </summary>
        public double MaxLogFileSizeMB
        {
            get { return m_dMaxLogFileSizeMB; }
            set { m_dMaxLogFileSizeMB = value; m_bChanged = true; }
        }

        #endregion Public Properties

        /// <summary>
        /// Breaks the file name into a valid directory name and returns it.
        /// Returns, possibly, My Documents.
        /// </summary>
        /// <param name="fileName">A file name that possibly contains a path</param>
        /// <returns>path portion of fileName with file portion removed, or My Documents</returns>
        public string GetDirectory(string fileName)
        {
            if (fileName.Length == 3 && String.Compare(fileName.Substring(1, 2), @":\") == 0)
            {
                return fileName;
            }
            try
            {
                String strDir = System.IO.Path.GetDirectoryName(fileName);
                if (System.IO.Directory.Exists(strDir))
                {
                    if (strDir.Length == 3 && String.Compare(strDir.Substring(1, 2), @":\") == 0)
                    {
                        return strDir;
                    }
                    else
                    {
                        return strDir + Path.DirectorySeparatorChar;
                    }
                }
            }
            catch
            {
                // Exception means it's not a valid path, fall 
                //  thru to take the default
            }
            return (Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Saves the application settings through serialization.
        /// </summary>
        /// <remarks>Typically in LocalUserData</remarks>
        public bool SaveSettings()
        {
            if (m_bChanged)
            {
                // Create a serializer
                StreamWriter stmOut = null;
                XmlSerializer serializer = null;
                try
                {
                    // create the serializer
                   serializer = new XmlSerializer(typeof (AppSettings));

                    stmOut = new StreamWriter(strConfigFile, false);

                    // Serialize the SANXpert settings
                    serializer.Serialize(stmOut, this);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
                finally
                {
                    if (stmOut != null)
                        stmOut.Close();
                }
            }

            return m_bChanged;
        }

        /// <summary>
        /// Loads the application settings through serialization.
        /// </summary>
        /// <remarks>Typically in LocalUserData, while Application.UserAppDataPath is in Roaming</remarks>
        public bool LoadSettings()
        {
            XmlSerializer serializer = null;
            FileStream oFileStream = null;
            bool bSuccess = false;

            try
            {
                serializer = new XmlSerializer(typeof(AppSettings));

                FileInfo theFile = new FileInfo(strConfigFile);
                if (theFile.Exists)
                {
                    oFileStream = theFile.OpenRead();

                    // Deserialize the object
                    AppSettings SandataSettingsGet = (AppSettings)serializer.Deserialize(
                        oFileStream);

                    // Update the settings to those just read in
                    m_strDirBrowsed = SandataSettingsGet.m_strDirBrowsed;
                    m_strVcardDirBrowsed = SandataSettingsGet.m_strVcardDirBrowsed;
                    m_strExportImportDirBrowsed = SandataSettingsGet.m_strExportImportDirBrowsed;
                    m_strImportWizardDirBrowsed = SandataSettingsGet.m_strImportWizardDirBrowsed;
                    m_strDocumentDirBrowsed = SandataSettingsGet.m_strDocumentDirBrowsed;
                    m_strConsolidatedDirBrowsed = SandataSettingsGet.m_strConsolidatedDirBrowsed;
                    m_strReportPackageDirBrowsed = SandataSettingsGet.m_strReportPackageDirBrowsed;
                    m_strOtherFormatsDirBrowsed = SandataSettingsGet.m_strOtherFormatsDirBrowsed;
                    m_strWizardLogDirBrowsed = SandataSettingsGet.m_strWizardLogDirBrowsed;
                    m_ptMainfrmLocation = SandataSettingsGet.m_ptMainfrmLocation;
                    m_szMainfrm = SandataSettingsGet.m_szMainfrm;
                    m_maximizedMainfrm = SandataSettingsGet.m_maximizedMainfrm;
                    m_bShowVirtualPaths = SandataSettingsGet.m_bShowVirtualPaths;
                    m_bShowPorts = SandataSettingsGet.m_bShowPorts;
                    m_strLastCustomer = SandataSettingsGet.m_strLastCustomer;
                    m_dMaxLogFileSizeMB = SandataSettingsGet.m_dMaxLogFileSizeMB;
                                        
                    bSuccess = true;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (oFileStream != null)
                    oFileStream.Close();
            }
            return bSuccess;
        }

    }
}
