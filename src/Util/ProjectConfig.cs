using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Permissions;

namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// Holds a customer and project's directory names and builds absolute paths from them; the *Rel
    /// properties return names relative to the project directory, except customer info and
    /// contacts, which sit under the customer directory.
    /// </summary>
    public class ProjectConfig
    {
        #region Attributes

        string m_strSanExpertRootDir;
		string m_strProject;
		string m_strCustomer;
        string m_strProjectDir;
        string m_strCustomerDir;
		string m_strSanDevicesDir;
		string m_strDevicesXmlDir;
		string m_strSanViewerDir;
		string m_strReportsDir;
		string m_strReportsTopologyDir;
		string m_strUserReportsDir;
		string m_strSanXmlFile;
		string m_strCustomerInfoFile;
		string m_strToolsDir;
		string m_strContactsReportDir;



        #endregion

        /// <summary>
		/// Constructor for the class ProjectConfig.
		/// </summary>
		/// <param name="strProject">The name of the project.</param>
		/// <param name="strCustomer">The name of the customer.</param>
		public ProjectConfig(string strCustomer, string strCustomerDir, string strProject, string strProjectDir)
		{
            // A failing root lookup is swallowed; the field stays null and construction continues.
            try
            {
                m_strSanExpertRootDir = SanXpertConfig.SanXpertRootDir;
            }
            catch
            {
            }

			m_strProject = strProject;
			m_strProjectDir = strProjectDir;
			m_strCustomer = strCustomer;
            m_strCustomerDir = strCustomerDir;
			// These names are copied once here, so later changes in SanXpertConfig don't reach
			// this instance, unlike CustomersDir and SanProjectsDirName, which are read on each
			// access.
			m_strSanDevicesDir = SanXpertConfig.SanDevicesDirName;
			m_strDevicesXmlDir = SanXpertConfig.SanDevicesXmlDirName;
			m_strSanViewerDir = SanXpertConfig.SanViewerDirName;
			m_strReportsDir = SanXpertConfig.ReportsDirName;
			m_strReportsTopologyDir = SanXpertConfig.ReportsTopologyDirName;
			// This name is fixed here rather than taken from SanXpertConfig.
			m_strUserReportsDir = "UserDefinedReports";
			m_strSanXmlFile = SanXpertConfig.SanFileName;
			m_strCustomerInfoFile = SanXpertConfig.CustomerFileName;
			m_strToolsDir = SanXpertConfig.ToolsDir;
			m_strContactsReportDir = SanXpertConfig.CustReportsDirName;
		}
		
		/// <summary>
		/// The name of the project.
		/// </summary>
		public string ProjectName
		{ get {return m_strProject;} }
		
		public string ProjectDirName
		{ get {return m_strProjectDir;} }

		/// <summary>
		/// The name of the customer.
		/// </summary>
		public string CustomerName
		{ get{ return m_strCustomer;} set{ m_strCustomer = value;} }
        /// <summary>
        /// Setting CustomerName leaves this directory name, and so every derived path, unchanged.
        /// </summary>
        public string CustomerDirName
        { get { return m_strCustomerDir; } }
		/// <summary>
		/// The target project directory.
		/// </summary>
		public string ProjectDir
		{
			get
			{
                // Rebuilt on every access from SanXpertConfig, so a change there moves every
                // derived path. With CustomersDir "C:\C", customer dir "c1", SanProjectsDirName
                // "P" and project dir "p1", this gives "C:\C\c1\P\p1". Plain concatenation keeps
                // every part even if a later one is rooted, which Path.Combine in
                // ParentOfProjectDir does not.
                return SanXpertConfig.CustomersDir + Path.DirectorySeparatorChar +
                        this.m_strCustomerDir + Path.DirectorySeparatorChar +
                        SanXpertConfig.SanProjectsDirName + Path.DirectorySeparatorChar + this.m_strProjectDir;
			}
		}
		/// <summary>
		/// The customer directory.
		/// </summary>
		public string CustomerDir
		{
			get
			{
                return System.IO.Path.Combine(SanXpertConfig.CustomersDir, m_strCustomerDir);
			}
		}
		/// <summary>
		/// The parent of project directory which is 
		///     SanXpertConfig.CustomersDir + "/" + customer directory + "/" + SanXpertConfig.SanProjectsDirName
		/// </summary>
		public string ParentOfProjectDir
		{
			get
			{
                string strCustomerDir = System.IO.Path.Combine(SanXpertConfig.CustomersDir, m_strCustomerDir);

                return System.IO.Path.Combine(strCustomerDir, SanXpertConfig.SanProjectsDirName);
            }
		}

		/// <summary>
		/// The devices directory of the target project. The dir is the
		///     PROJECT_DIR/SAN_DEVICES_DIR
		/// </summary>
		public string SanDevicesDirRel
		{
			get
			{
				return m_strSanDevicesDir;
			}
		}
		public string SanDevicesDir
		{
            get
            {
                return System.IO.Path.Combine(ProjectDir, m_strSanDevicesDir);
            }
		}

		/// <summary>
		/// The XML of devices directory of the target project. The dir is the
		///     PROJECT_DIR/SAN_DEVICES_XML_DIR
		/// </summary>
		public string SanDevicesXmlDirRel
		{
			get
			{
				return m_strDevicesXmlDir;
			}
		}
		public string SanDevicesXmlDir
		{
            get
            {
                return System.IO.Path.Combine(ProjectDir, m_strDevicesXmlDir);
            }
		}

		/// <summary>
		/// The viewer directory of the target project. The dir is the
		///    PROJECT_DIR/SAN_VIEWER_DIR
		/// </summary>
		public string SanViewerDirRel
		{
			get
			{
				return m_strSanViewerDir;
			}
		}
		public string SanViewerDir
		{
            get
            {
                return System.IO.Path.Combine(ProjectDir, m_strSanViewerDir);
            }
		}


		/// <summary>
		/// The reports directory of the target project. The dir is the
		///     PROJECT_DIR/REPORTS_DIR
		/// </summary>
		public string ReportsDirRel
		{
			get
			{
				return m_strReportsDir;
			}
		}

		///<summary>
		///The topology reports directory of the target project.
		/// </summary>
		public string ReportsTopologyDirRel
		{
			get
			{
				return m_strReportsTopologyDir;
			}
			
		}

		/// <summary>
		/// This is the directory for the user defined reports.
		/// </summary>
		public string UserReportsDirRel
		{
			get
			{
				return m_strUserReportsDir;
			}
		}

		public string ReportsDir
		{
            get
            {
                return System.IO.Path.Combine(ProjectDir, m_strReportsDir);
            }
		}

		public string UserReportsDir
		{
            get
            {
                return System.IO.Path.Combine(ProjectDir, m_strUserReportsDir);
            }
		}
		/// <summary>
		/// Returns Realtive Path of SAN XML FILE
		/// </summary>
		public string SanXmlFileRel
		{
			get
			{
				return m_strSanXmlFile;
			}
		}
		public string SanXmlFile
		{
            get
            {
                return System.IO.Path.Combine(ProjectDir, m_strSanXmlFile);
            }
		}

		public string CustomerInfoFileRel
		{
			get
			{
				return m_strCustomerInfoFile;
			}
		}
		/// <summary>
		/// Resolved against the customer directory, not the project directory.
		/// </summary>
		public string CustomerInfoFile
		{
            get
            {
                return System.IO.Path.Combine(CustomerDir,
                                        m_strCustomerInfoFile);
            }
		}
		
		/// <summary>
		/// Creates the contacts directory under the customer directory as a side effect. If the
		/// check or creation throws, this returns an empty string, so callers must treat empty as
		/// failure.
		/// </summary>
		public string ContactsReportDirRel
		{
			get
			{
				try
				{
					string strContactsDir = System.IO.Path.Combine(CustomerDir, m_strContactsReportDir);
					if(!Directory.Exists(strContactsDir))
						Directory.CreateDirectory(strContactsDir);
				}
				catch
				{
					return String.Empty;
				}
				return m_strContactsReportDir;
			}
		}
        /// <summary>
        /// Same creation and empty-string failure rule as ContactsReportDirRel, but returns the
        /// full path.
        /// </summary>
        public string ContactsReportDir
        {
            get
            {
                try
                {
                    string strContactsDir = System.IO.Path.Combine(CustomerDir, m_strContactsReportDir);
                    if (!Directory.Exists(strContactsDir))
                        Directory.CreateDirectory(strContactsDir);
                }
                catch
                {
                    return String.Empty;
                }

                return System.IO.Path.Combine(CustomerDir, m_strContactsReportDir);
            }
        }


		public string ToolsDirRel
		{
			get{return m_strToolsDir;}
		}
		public string ToolsDir
		{
            get
            {
                return System.IO.Path.Combine(ProjectDir, m_strToolsDir);
            }
		}

	}
}
