using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using QuataTro.Automation;


namespace QuataTro.Util
{
	/// <summary>
	/// The AppProcessRecord class supports persistent storage of PCode
	/// application process information.  The notion is that any application
	/// process (xoper, moper, runtime) may have a batch Pcode file, which
	/// is a series of Pcode instructions that operate on the configuration
	/// database to bring the database to a fully functional state
	/// -- diff, merge, or anything else, for that matter.  OCurrently, only
	/// the batch Pcode file paths are stored in this class, without regard to
	/// which process in particular.  During a
	/// "gen" (build) phase of an editor session, all pcode applications that
	/// were initially built are saved off and preserved for use at the time the
	/// database is downloaded/activated on a controller. This class along with
	/// PcodeBuild.cs handles all such storage and preservation.
	/// 
	/// <seealso cref="bcon">QuataTro.Util.PcodeBuild</seealso>
	/// </summary>
	public class AppProcessRecord : IRuntimeProcessRecord
	{
		private string m_FunctionKey;
		private short m_InterfaceNum;
		private StringCollection m_PcodeFiles;

		/// <summary>
		/// Creates a record holding the pcode files of an application process.
		/// </summary>
		/// <param name="functionKey">The function being processesses (for example,
		/// PCODEPROCESS_XOPER, PCODEPROCESS_MOPER, PCODEPROCESS_RUNTIME, etc.
		/// See PcodeDef.cs</param>
		/// <param name="interfaceNum">The runtime process interfaceNum (dc.h)</param>
		/// <param name="pcodeFiles">The full path to the one or more Pcode filenames</param>
		public AppProcessRecord(string functionKey, short interfaceNum, string[] pcodeFiles)
		{
			// Parameter checking
			GEException.CheckForNullOrEmptyArgument(functionKey, "functionKey");
			GEException.CheckForNullArgument(interfaceNum, "interfaceNum");
			GEException.CheckForNullArgument(pcodeFiles, "pcodeFiles");

			// Member initialization
			m_FunctionKey	= functionKey;
			m_InterfaceNum	= interfaceNum;
			// The file names are copied into a new collection, so later changes to the caller's
			// array do not reach the record.
			m_PcodeFiles = new StringCollection();
			m_PcodeFiles.AddRange(pcodeFiles);
		}

		
		/// <summary>
		/// The daemon application process definition key
		/// </summary>
		public string FunctionKey
		{
			get{return m_FunctionKey;}
		}

		/// <summary>
		/// The process interface number (runtime process type in dc.h; for xoper, moper, et. al.)
		/// </summary>
		public short InterfaceNumber
		{
			get{return m_InterfaceNum;}
		}

		/// <summary>
		/// The paths to the Pcode binary files for application startup on the PC and on the controller
		/// </summary>
		public StringCollection PcodeFiles
		{
			// This is the live collection; AddRuntimeProcess appends to it directly.
			get{return m_PcodeFiles;}
		}

		
	}


	/// <summary>
	/// Implements the build context interface which provides methods for
	/// recording build progress, such as logs of computed paths to pcode files,
	/// and log info describing the process.
	/// </summary>
	/// 
	public class BuildContext : ErrorContext, IBuildContext, IDisposable
	{
		/// <summary>
		/// List of application process records
		/// </summary>
		private ArrayList m_AppProcessRecordList;

		/// <summary>
		/// Arrdys holding the major and minor revision number of e
		/// each pcode file type (really needed for pcode runtime only)
		///   This information is available here versus through a call to
		///   pcode_rev_info, which provides the same info, because this is known as a pcode file
		///   is written such that a PcodeBuild.cs method can update the
		///   BuildContext class without duplicating knowledge from PcodeBuild.cs.
		/// </summary>
		private ArrayList m_MajorRevs;

		/// <summary>
		/// Arrays holding minor revision numbers
		/// </summary>
		private ArrayList m_MinorRevs;
		
		/// <summary>
		/// The build root folder path
		/// </summary>
		private string m_RootFolder;

		/// <summary>
		/// The maximum number of errors encountered during the build process before a fatal error occurs
		/// </summary>
		private uint m_MaxErrors;

		/// <summary>
		///  The build.log file
		/// </summary>
		private TextWriter m_LogWriter;

		/// <summary>
		/// the build.log stream
		/// </summary>
		private FileStream m_LogStream;

		/// <summary>
		/// indicates whether or not we are building
		/// </summary>
		private bool m_Building;

		/// <summary>
		/// indicates whether or not the build is incremential
		/// </summary>
		private bool m_IncrementalBuild;

		/// <summary>
		/// indicates whether or not to do a full download of control and pcode files
		/// </summary>
		private bool m_FullDownloadRequired;

		/// <summary>
		/// Constructor initializes the data passed into it and the local member variables.
		/// </summary>
		/// <param name="rootFolder">The root folder for the gen build process</param>
		private BuildContext(string rootFolder)
		{
			// Member initialization
			m_MaxErrors		= (uint)(int) ToolboxGlobal.Values["Application\\System\\MaxBuildErrors"];
			m_AppProcessRecordList = new ArrayList();
			m_RootFolder	= rootFolder;
			m_MajorRevs		= new ArrayList();
			m_MinorRevs		= new ArrayList();
			m_Building		= false;
			m_IncrementalBuild = false;
			m_FullDownloadRequired = false;

			// Create build log
			try
			{
				// FileMode.Create overwrites an existing build.log in the folder. If opening
				// fails, the writer stays null and every log write is skipped.
				m_LogStream = new FileStream(Path.Combine(rootFolder, "build.log"), FileMode.Create, FileAccess.Write);
				m_LogWriter = new StreamWriter(m_LogStream);
			}
			catch (Exception e)
			{
				e.GetType();		// Not concerned about log errors -- hard to log or notify user anyway
			}
		}


		/// <summary>
		/// Provides a cap on the number of errors that can occur during a build run.
		/// This mean that if more than X errors are reported, the build terminates
		/// as a failure.
		///
		/// A value of zero (0) means no limit.
		///
		/// Each pcode editor has a global variable indicating this limit, but users can change it at runtime
		/// via the HMILint user interface.
		/// </summary>
		public uint MaxErrors
		{
			get { return m_MaxErrors; }
			set { m_MaxErrors = value; }
		}


		#region Private and Public Methods
		
		/// <summary>
		/// Used typically in a <CODE>using construct</CODE> to automatically destroy the internal data.
		/// <seealso cref="bcon">"C# Language Specification: 8.12 The using statement, 15.13 Using statement"</seealso>
		/// </summary>
		public void Dispose()
		{
			// Clear the build log
			CloseLog(null);
		}


		/// <summary>
		/// Call this from an editor at salient points along the way to record error conditions that occur.
		/// The log is closed forever if Error count climbs above the maximum.
		/// </summary>
		/// <param name="loc">The Locatable object in the Name/Id tree applicable to the error.</param>
		/// <param name="type">The type of error to report (Error, Warning, etc.)</param>
		/// <param name="message">The text portion of the error to report.</param>
		public override void ReportError(ILocatable loc, ErrorType type, string message)
		{
			// Write to log...
			if (m_LogWriter != null)
			{
				string logEntry;

				// Fields are comma-separated in the order time, type, location, message.
				// WriteLogEntry uses the same layout with "Entry" as the type and an empty
				// location.
				logEntry = string.Format("{0},{1},{2},{3}", DateTime.Now, type, loc, message);
				m_LogWriter.WriteLine(logEntry);
			}
					
			// Call normal ReportError method
			base.ReportError(loc, type, message);

			// Check error count and maximum
			if ((type == ErrorType.Error) && (m_MaxErrors != 0) && (Errors > m_MaxErrors))
			{
				// The limit trips only when the count passes it: with MaxErrors at 10 the 11th
				// error throws, and so does every error after it. Zero disables the check, and
				// warnings never trigger it. The error is logged and counted before the throw.
				message = string.Format(ExceptionResources.ErrorLimitExceeded, m_MaxErrors);
				
				// If an event is registered, call it!
				if (m_Event != null)
				{
					// Listeners receive the limit message as a Notice before the exception unwinds
					// the caller.
					ErrorContextEventArgs args = new ErrorContextEventArgs(ErrorType.Notice, null, message);
					args.Context = this;
					m_Event(this, args);
				}

				// Now raise an exception so that caller knows something is wrong
				// ANd no further errors should be reported to this context
				throw new GEException(ExceptionResources.ErrorLimitExceeded, m_MaxErrors);
			}
		}

		/// <summary>
		/// Writes a tag entry into the build log
		/// </summary>
		/// <param name="logEntry">The entry to write</param>
		public void WriteLogEntry(string logEntry)
		{
			// Write to log...
			if (m_LogWriter != null)
			{
				string entry = string.Format("{0},Entry,,{1}", DateTime.Now, logEntry);
				m_LogWriter.WriteLine(entry);
			}
		}


		/// <summary>
		/// Closes the build log by flushing/closing the stream and copying it over to a permanent location
		/// </summary>
		/// <param name="logPath">A directory path where the build log should be copied, a null directory (not string.empty)
		/// indicates that the log should not be copied and just be destroyed when the loading phase has completed</param>
		/// <remarks>This is not in the normal log interface because it is not needed as a general logging utility method,
		/// just internal to the generation/loading phase of an app editor's process session.</remarks>
		public void CloseLog(string logPath)
		{
			// Write to log...
			if (m_LogWriter != null)
			{
				try
				{
					// Generally, this build directory is deleted after the new Config is downloaded
					// So, to keep the log alive, it is copied to another area
					m_LogWriter.Close();
					// The writer and stream fields are cleared before any file work. A later
					// failure still leaves the log closed, and further calls, Dispose among them,
					// do nothing. Dispose passes null, which deletes the log; to keep it, call
					// CloseLog with a folder first.
					m_LogWriter = null;
					m_LogStream = null;

					// Keep a copy of the log until all Pcode and Config files are copied/written
					// and the Pcode app are mapped to proper controllers
					string logFileName =  System.IO.Path.Combine(this.BuildRootFolder, "build.log");

					// But don't copy if the build primary location is a temporary one
					//-- A null log path parameter means delete the build folder (no log copy)
					if (logPath != null)
					{
						string newLogPath = System.IO.Path.Combine(logPath, "build.log");
						// File.Move does not overwrite, so an existing log at the destination is
						// removed first.
						if (File.Exists(newLogPath))
						{
							File.Delete(newLogPath);
						}

						// Create the file, and close it since it will be moved next
						FileStream logFileStream = File.Create(newLogPath);
						// The empty placeholder takes whatever permissions the destination folder
						// gives new files. Its rules, explicit and inherited, are merged into the
						// source log's security before the placeholder is deleted and the real log
						// moved into its place.
						logFileStream.Close();

						// Get existing logFileStream AccessRules (created by System) on the original log file
						FileSecurity newLogFileStreamAccessRules = File.GetAccessControl(newLogPath);
						FileSecurity logFileStreamAccessRules = File.GetAccessControl(logFileName);

						// Get access rules for the newLogFilePath
						AuthorizationRuleCollection newLogFileRules = newLogFileStreamAccessRules.GetAccessRules(true, true, typeof(NTAccount));
						foreach (FileSystemAccessRule rule in newLogFileRules)
						{
							// Each rule is rebuilt from identity, rights and allow/deny type only,
							// so inheritance and propagation flags are not carried over.
							FileSystemAccessRule accessRule = new FileSystemAccessRule(rule.IdentityReference.ToString(), rule.FileSystemRights, rule.AccessControlType);
							logFileStreamAccessRules.AddAccessRule(accessRule);
						}
						File.Delete(newLogPath);
						File.Move(logFileName, newLogPath);
						File.SetAccessControl(newLogPath, logFileStreamAccessRules);
					}
					else
					{
						File.Delete(logFileName);
					}
				}
				catch (Exception e)
				{
					e.GetType();		// Not concerned about log errors -- hard to log or notify user anyway
				}
			}
		}

		/// <summary>
		/// Creates an instance of a build context for holding generation data, as well as
		/// compilation process data such as error contexts.
		/// </summary>
		/// <param name="folder">An existing build folder path, or null for temp.</param>
		/// <returns>A build context instance.</returns>
		public static BuildContext Create(string folder)
		{
			// Create a temp folder name
			// Delete the file part off the end of the filename which was created by GetTempFileName
			if (folder == null)
			{
				// A null folder becomes a fresh temporary path. Any file at that path is deleted
				// so the name can be used as a directory.
				folder = FileUtils.GetTempFileName();
				File.Delete(folder);
			}

			// An existing folder is reused as is, including any build.log it holds, which the
			// constructor then overwrites.
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
			return new BuildContext(folder);
		}

		/// <summary>
		/// Adds or updates an array element with the major and minor revision numbers for the passed record type.
		///    Typically called by the PcodeBuild class to keep track of the major and minor
		///    versions of the Pcode files that are written into the build directory.
		/// </summary>
		/// <param name="recordType">The index into the major and minor rev arrays to
		/// write values into, typically one of the PcodeDef's
		/// PCODERECTYPE_*, such as PCODERECTYPE_APPLICATION
		/// </param>
		/// <param name="majorRev">The major revision number corresponding to the specified file</param>
		/// <param name="minorRev">The minor revision number corresponding to the specified file</param>
		/// <exception cref="OutOfMemoryException">The system is out of memory.</exception>
		/// <returns>True if the data were written, False otherwise.</returns>
		/// 
		public bool AddPcodeMajorMinorRevInfo(ushort recordType, ushort majorRev, ushort minorRev)
		{
			if (recordType < 0)
			{
				return false;
			}
			// Both lists grow together and are padded with boxed ushort zeros. GetPcodeRevs
			// unboxes every entry as ushort, and an int box would throw InvalidCastException.
			// Example: on empty lists, recordType 3 adds four entries and slots 0 to 2 hold 0.
			while (recordType >= m_MajorRevs.Count)
			{
				m_MajorRevs.Add((ushort) 0);
				m_MinorRevs.Add((ushort) 0);
			}

			m_MajorRevs[recordType] = majorRev;
			m_MinorRevs[recordType] = minorRev;
			return true;
		}


		/// <summary>
		/// Gets the major and minor revisions for the passed record type
		/// as read from the particular copied pcode file.
		/// </summary>
		/// <param name="recordType">
		/// The index into the revision arrays specifying which Pcode
		/// file to obtain revisions for
		///<p>
		/// Default:  (ushort)PcodeDef.PCODERECTYPE.Application
		///</p>
		/// </param>
		/// <param name="majorRev">The major revision number</param>
		/// <param name="minorRev">The minor revision number</param>
		/// <returns>true if the major and minor revision are populated, else false</returns>
		///
		public bool GetPcodeRevs(ushort recordType, out ushort majorRev, out ushort minorRev)
		{
			if (recordType < 0 || recordType >= m_MajorRevs.Count)
			{
				majorRev = 0;
				minorRev = 0;
				return false;
			}
			// A padded slot also returns true with zeros. True means the index is in range, not
			// that revisions were recorded for it.
			majorRev = (ushort) m_MajorRevs[recordType];
			minorRev = (ushort) m_MinorRevs[recordType];
			return true;
		}


		/// <summary>
		/// Adds a process record for the passed application process file.
		/// If an entry already exists for the passed function key (the application
		/// type process), then this file or list of files is simply added
		/// to the existing entry's list of file names (i.e., the pcode file name
		/// holding any number of pcode instructions)
		/// </summary>
		/// <param name="functionKey">The function being processesses (for example,
		/// PCODEPROCESS_XOPER, PCODEPROCESS_MOPER, PCODEPROCESS_RUNTIME, etc.
		/// See PcodeDef.cs</param>
		/// <param name="interfaceNum">The runtime process interfaceNum (dc.h)</param>
		/// <param name="fileNames">The full path to the one or more Pcode filenames</param>
		public bool AddRuntimeProcess(string functionKey, short interfaceNum, string[] fileNames)
		{
			// Parameter checking
			GEException.CheckForNullOrEmptyArgument(functionKey, "functionKey");
			GEException.CheckForNullArgument(interfaceNum, "interfaceNum");
			GEException.CheckForNullArgument(fileNames, "fileNames");

			// Look for an existing record by this key
			foreach (AppProcessRecord record in m_AppProcessRecordList)
			{
				// A record matches on both key and interface number, so the same key with another
				// number gets a record of its own. File names are appended without removing
				// duplicates.
				if (record.FunctionKey == functionKey && record.InterfaceNumber == interfaceNum)
				{
					// The record already exists, so just add the new ones
					record.PcodeFiles.AddRange(fileNames);
					return true;
				}
			}

			// Otherwise, add a new process record
			AppProcessRecord processRecord = new AppProcessRecord(functionKey, interfaceNum, fileNames);
			m_AppProcessRecordList.Add(processRecord);
			return true;
		}


		/// <summary>
		/// Gets the AppProcessRecord list as IRuntimeProcessRecord array
		/// </summary>
		public IRuntimeProcessRecord[] RuntimeProcessRecords
		{
			get
			{
				// The array is a copy, but the records in it are shared and their PcodeFiles
				// collections are live.
				IRuntimeProcessRecord[] procList = new IRuntimeProcessRecord[m_AppProcessRecordList.Count];
				m_AppProcessRecordList.CopyTo(0, procList, 0, m_AppProcessRecordList.Count);
				return procList;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the build root folder
		/// </summary>
		public string BuildRootFolder
		{
			get{return m_RootFolder;}
		}

		#endregion


		#region Private Properties

		/// <summary>
		/// Flag to indicate whether or not we are building
		/// </summary>
		public bool Building
		{
			get
			{
				return m_Building;
			}
			set
			{
				m_Building = value;
			}
		}

		/// <summary>
		/// Flag to indicate whether or not this build is incremental
		/// </summary>
		public bool IncrementalBuild
		{
			get
			{
				return m_IncrementalBuild;
			}
			set
			{
				m_IncrementalBuild = value;
			}
		}

		/// <summary>
		/// Flag to indicate whether or not we require a full download
		/// of the system
		/// </summary>
		public bool FullDownloadRequired
		{
			get
			{
				return m_FullDownloadRequired;
			}
			set
			{
				m_FullDownloadRequired = value;
			}
		}

		#endregion

	}
}
