using System;
using System.IO;
using System.Collections.Specialized;
using QuataTro.Automation;
using System.Windows.Forms;
using java.io;
using java.util.zip;
using QuataTro.InternalInterfaces;
using File = System.IO.File;

namespace QuataTro.Util
{
  #region SystemComponent
  public abstract class SystemComponent : ISystemComponentInternal, ISystemComponent, IDisposable
  {
    #region Fields
    protected ISystem m_System;
    protected string m_Name;
    protected string m_Description;
    protected IErrorContext m_ErrorContext;
    protected bool m_ReadOnly;
    private bool m_DontReportReadOnly;
    private bool m_ForceReadOnly;
    protected bool m_LoadingComponentAttributes;
    protected bool m_SaveRootFileOnly;
    protected Version m_ReadinVersion;
    protected DateTime m_LastModificationTime;
    protected DateTime m_ReadFileModifiedTime;
    protected DateTime m_ConstructedTime;
    protected System.IO.FileSystemWatcher m_FileWatcher;
    private string m_SourceDirectory;
    protected string m_SaveTempFolderPath;
    #endregion

    #region Methods
    public abstract string GetTypeName();
    public abstract string ProductVersion { get; set; }

    public SystemComponent()
    {
      // Every instance is registered at construction, including ones that are never loaded or
      // saved.
      DeviceReferenceLeakChecker.AddWeakReference(this);
      m_ConstructedTime = DateTime.Now;
    }
    /// <summary>
    /// If you can return a new system component that is a copy of this one, return true from CanCopy
    /// and implement Copy(string newName).
    /// </summary>
    /// <param name="newName">The name to give the copied item.</param>
    /// <returns></returns>
    public virtual ILocatable Copy(string newName)
    {
      return null;
    }

    /// <summary>
    /// If you can return a new system component that is a copy of this one, return true from CanCopy
    /// and implement Copy(string newName).
    /// </summary>
    /// <returns></returns>
    public virtual bool CanCopy
    {
      get
      {
        return false;
      }
    }

    
    /// <summary>
    /// Check the read only status of the work-dir file every time it is read in, if possible.
    /// </summary>
    private bool m_bTestForReadOnly = true;
    public bool CheckReadOnly
    {
      get { return m_bTestForReadOnly; }
      set { m_bTestForReadOnly = value; }
    }
    /// <summary>
    /// Call this to save this component and (if necessary) its sub-components, to their work-dirs.
    /// </summary>
    void ISystemComponent.Save()
    {
      iSave();
    }
    /// <summary>
    /// This is only used (internal use only) in a specific case. We all want to avoid doing it.
    /// </summary>
    void ISystemComponentInternal.SaveRootFileOnly()
    {
      // The finally resets the flag even if the save throws, so later saves write all files and
      // cf.dat again.
      try
      {
        m_SaveRootFileOnly = true;
        iSave();
      }
      finally
      {
        m_SaveRootFileOnly = false;
      }
    }
    /// <summary>
    /// If a component is only saving its root file, most components need to know that they
    /// don't need to do certain things like write CF.DAT files.
    /// </summary>
    bool ISystemComponentInternal.SavingRootFileOnly
    {
      get { return m_SaveRootFileOnly; }
    }

    /// <summary>
    /// Some places that are not set as read-only, still report that they are because windows won't let you write to them.
    /// The .bef files for example, installed by MSI as normal people, cannot be written to be normal people.  This
    /// method determines that based on other internal indicators.
    /// </summary>
    protected void TestForReadOnly()
    {
      // Checks three things in turn: the read-only attribute, whether a scratch file can actually
      // be created in the directory, and the user's write rights on the file. The first to say
      // read-only ends the test.
      using (var code = new CodeTimer("SystemComponent.TestForReadOnly"))
      {
        // With no work dir or no file yet there is nothing to protect, so the component counts as
        // writable.
        if (String.IsNullOrEmpty(WorkingDirectory))
        {
          m_ReadOnly = false;
          return;
        }
        string path = System.IO.Path.Combine(WorkingDirectory, FileName);
        if (!File.Exists(path))
        {
          m_ReadOnly = false;
          return;
        }
        try
        {
          m_ReadOnly = ((File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
        }
        catch
        {
          // If the attributes can't even be read, the file is treated as read-only.
          m_ReadOnly = true;
        }
        // If it's really readonly we're done.
        if (m_ReadOnly)
          return;
        // If it's not in readonly attribute, check whether we can write or not.
        string tempFile = System.IO.Path.Combine(WorkingDirectory, DateTime.Now.Ticks.ToString());
        try
        {
          try
          {
            StreamWriter sw = File.CreateText(tempFile);
            sw.Close();
          }
          catch
          {
            m_ReadOnly = true;
          }
        }
        finally
        {
          try
          {
            // Delete failures are ignored so the probe never turns a writable location into an
            // error.
            if (File.Exists(tempFile))
              File.Delete(tempFile);
          }
          catch
          {
          }
        }
        // If it's really readonly or we can't write there we're done.
        if (m_ReadOnly)
          return;
        try
        {
          UserFileAccess ufa = new UserFileAccess(path);
          if (!ufa.CanWrite || !ufa.CanWriteAttributes || !ufa.CanWriteExtendedAttributes)
            m_ReadOnly = true;
        }
        catch
        { }
      }
    }

    /// <summary>
    /// This method is called from the system db to open all of its
    /// objects before the system is absolutely needed. (Otherwise, they
    /// will open without showing up in a message box on their own.)
    /// </summary>
    public virtual void LoadAllDemandLoadObjects(ref bool abortLoad)
    {
    }

    /// <summary>
    /// This method is called from the system db to close all of its
    /// objects when we're all done using the system, but not modifying
    /// it. (Basically this is here to save memory, but otherwise does
    /// nothing.)
    /// </summary>
    public virtual void UnloadAllDemandLoadObjects()
    {
    }
    public virtual ISystem TheSystem
    {
      set
      {
        m_System = value;
      }
      get
      {
        return m_System;
      }
    }
    /// <summary>
    /// Called after loading so that we can load other things dependent upon us.
    /// </summary>
    public virtual void PostLoad() { }
    /// <summary>
    /// Override this.
    /// </summary>
    public abstract string FileName
    {
      get;
    }
    /// <summary>
    /// Override this.
    /// </summary>
    public virtual string WorkingDirectory
    {
      get {
        // While a save is in progress this returns the temp folder. Everything that uses
        // WorkingDirectory during iSaveWriteFiles writes there, not into the live work dir.
        if(m_SaveTempFolderPath != null)
          return m_SaveTempFolderPath;
        if (TheSystem == null || Name == null)
          return SourceDirectory;
        return System.IO.Path.Combine(TheSystem.WorkingDirectory, Name); }
      set { throw new GEFatalException("Must override if you want to set this!"); }
    }
    public string SourceDirectory
    {
      get { return m_SourceDirectory; }
      set { m_SourceDirectory = value; }
    }
    public string Description
    {
      get { return m_Description; }
      set { m_Description = value; }
    }
    public virtual string[] ConfigFiles
    {
      get
      {
        // Live views have every file in the work dir listed, except backups and cf.dat. Other
        // components list only their root file.
        if (WorkingDirectory.Contains("Tools\\LiveViewTool\\" + Name) || WorkingDirectory.Contains("LiveViews\\" + Name))
        {
          // Find all the files in the work dir.
          System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(WorkingDirectory);
          System.IO.FileInfo[] fileArray = di.Exists ? di.GetFiles("*.*") : null;

          StringCollection fileList = new StringCollection();
          if (System.IO.Directory.Exists(WorkingDirectory))
          {
            //first add all of the current xml files to the list
            string backupOf = string.Format("Backup of {0}", "");

            if (fileArray != null)
            {
              foreach (System.IO.FileInfo fi in fileArray)
              {
                if (fi != null)
                {
                  if (!fi.Name.StartsWith(backupOf) &&
                      fi.Name != "cf.dat")
                    fileList.Add(fi.Name);
                }
              }
            }
          }
          string liveFile = Name + ".live";
          //if live dat file and live feature xml file are here, add them to list to turn in one going to MKS
          if (fileList.Contains(FileName) && fileList.Contains(liveFile) && fileList.Count != 2)
          {
            string[] files = new string[fileList.Count];
            for (int i = 0; i < fileList.Count; )
              files[i] = fileList[i++];
            return files;
          }
          else // else use the default 2 files
          {
            string[] files = { FileName, Name + ".live" };
            return files;
          }
        }
        else
        {
          string[] files = { FileName };
          return files;
        }
      }
    }
    /// <summary>
    /// If your tool has a product definition reference file, override this property to tell us where it resides
    /// to facilitate its processing on save.
    /// </summary>
    public virtual string ProductDefinitionPath { get { return null; } }
    public IErrorContext ErrorContext
    {
      get 
      {
        // Created on first use, so callers never get null unless null was set explicitly.
        if (m_ErrorContext == null)
          m_ErrorContext = new ErrorContext();
        return m_ErrorContext;
      }
      set 
      {
        m_ErrorContext = value;
      }
    }
    /// <summary>
    /// If true then we don't read the document but can report problems instead.
    /// (Typically because we are reading one tool at a time to see the version.)
    /// </summary>
    public bool ReadOnly
    {
      get
      {
        // ForceReadOnly wins over everything. DontReportReadOnly only hides a read-only state that
        // was actually detected.
        if (m_ForceReadOnly)
          return true;
        return m_ReadOnly && !m_DontReportReadOnly;
      }
    }
    bool ISystemComponentInternal.DontReportReadOnly
    {
      get
      {
        return m_DontReportReadOnly;
      }
      set
      {
        m_DontReportReadOnly = value;
      }
    }
    bool ISystemComponentInternal.ForceReadOnly
    {
      get
      {
        return m_ForceReadOnly;
      }
      set
      {
        m_ForceReadOnly = value;
      }
    }
    /// <summary>
    /// Returns null if we read in an older document that had no version.
    /// Returns empty string if we read a document that didn't have a version - prior to version 1.
    /// </summary>
    public virtual string ReadinVersion
    {
      get { return m_ReadinVersion == null ? null : m_ReadinVersion.ToString(); }
    }
    public virtual bool Search(string searchText, HowToSearch howTo, SearchOptions options, SearchResults results)
    {
      return false;
    }
    public virtual string LocatorID
    {
      get
      {
        return null;
      }
    }
    public virtual Locator Location
    {
      get
      {
        return null;
      }
    }
    public virtual bool Replace(string toBeReplaced, string toReplaceWith,
      HowToSearch howTo, SearchOptions options, SearchResults results, out IUndoRecord undoRecord, out ChangeEffectLevel changeEffect)
    {
      undoRecord = null;
      changeEffect = ChangeEffectLevel.NotAChange;
      return false;
    }
    public virtual ILocatable Find(Locator loc, int index)
    {
      return null;
    }

    public virtual string Name
    {
      get
      {
        return m_Name;
      }
      set
      {
        // Setting the same name does nothing, so the watcher is left as is.
        if (m_Name == value)
          return;
        // Kill file watcher to prevent problems.
        bool iNeedToRedoTheWatcher = false;
        if (m_FileWatcher != null)
        {
          iNeedToRedoTheWatcher = true;
          m_FileWatcher.Changed -= new FileSystemEventHandler(m_FileWatcher_Changed);
          m_FileWatcher.Dispose();
          m_FileWatcher = null;
        }

        m_Name = value;

        // If we have a name we can't attach the file watcher, but set it anyway.
        // We'll use this when we're fully loaded.
        if (iNeedToRedoTheWatcher && System.IO.Directory.Exists(WorkingDirectory))
        {
          // Clear for potential new name.
          m_FileWatcher = new System.IO.FileSystemWatcher(WorkingDirectory);
          m_FileWatcher.Filter = FileName;
          // Check whether we changed attributes or we've moved to a different directory.
          m_FileWatcher.NotifyFilter = NotifyFilters.Attributes;
          m_FileWatcher.Changed += m_FileWatcher_Changed;
          m_FileWatcher.EnableRaisingEvents = true;
        }
      }
    }
    /// <summary>
    /// Saves through a temporary folder. PreSave redirects WorkingDirectory to a new temp folder,
    /// iSaveWriteFiles writes there, and PostSave swaps the written files into the real work dir.
    /// The whole-collection GC and finalizer wait run first, before anything touches the disk.
    /// </summary>
    public void iSave()
    {
      GC.Collect();
      GC.WaitForPendingFinalizers();

      System.Reflection.Assembly a = System.Reflection.Assembly.GetAssembly(typeof(ISystem));
      object[] att = a.GetCustomAttributes(typeof(System.Reflection.AssemblyInformationalVersionAttribute), false);
      string ver = ((System.Reflection.AssemblyInformationalVersionAttribute)att[0]).InformationalVersion;
      Version cfToolVersion = Version.Parse(ver);

			// Runs only when a version was read in and it differs from the running assembly's
			// informational version. The files listed in the existing cf.dat are zipped before the
			// conversion overwrites them. A component never read in, or already saved
			// (iSaveWriteFiles clears m_ReadinVersion), skips this.
			if (ReadinVersion != null && ReadinVersion != cfToolVersion.ToString())
			{
        //Make a backup of an old file before converting it
        string backupFilePath = System.IO.Path.Combine(WorkingDirectory, "cf.dat");
        if (File.Exists(backupFilePath))
        {
          StreamReader configFile = new StreamReader(backupFilePath);
          String zipFilePath = Path.Combine(WorkingDirectory, Name);
          // For example, Name "Tool1", product name "App" and read-in version "2.1.0" give
          // "Tool1.App.2.1.0.zip" inside the work dir.
          zipFilePath += "." + Application.ProductName + "." + ReadinVersion + ".zip";
          FileOutputStream fos = null;
          ZipOutputStream zipArchive = null;
          try
          {
            fos = new FileOutputStream(zipFilePath);
            zipArchive = new ZipOutputStream(fos);
            zipArchive.setLevel(9);

            //for each config file listed by the configFile StreamReader, add file to zip archive
            String configFileName = configFile.ReadLine();
            while (configFileName != null)
            {
              String readFilePath = Path.Combine(WorkingDirectory, configFileName);
              if (File.Exists(readFilePath))
              {
                ZipEntry ze = new ZipEntry(configFileName);
                TimeType zlm = new TimeType(File.GetLastWriteTime(readFilePath).ToUniversalTime());
                // ZipEntry.setTime takes milliseconds. The cast to long happens before the
                // multiply, so a seconds count around 1,700,000,000 becomes 1,700,000,000,000
                // instead of overflowing int.
                ze.setTime((long)zlm.Seconds * 1000);
                zipArchive.putNextEntry(ze);
                FileInputStream fis = null;
                try
                {
                  fis = new FileInputStream(readFilePath);
                  sbyte[] array = new sbyte[8192];
                  int count = 0;
                  // The Java read returns -1 at end of stream. A zero count writes nothing and the
                  // loop continues.
                  while ((count = fis.read(array)) >= 0)
                  {
                    zipArchive.write(array, 0, count);
                  }
                  ze = null;
                }
                finally
                {
                  if (fis != null)
                  {
                    fis.close();
                    fis = null;
                  }
                }
              }

              configFileName = configFile.ReadLine();
            }
          }
          catch (Exception e)
          {
            // A failed backup is only reported as a warning; the save still goes ahead.
            string message = String.Format(UtilResources.ErorCreatingAppUpgradeBackup);
            this.ErrorContext.ReportError(this, ErrorType.Warning, e, message);
          }
          finally
          {
            if (zipArchive != null)
            {
              // The open entry has to be closed before the archive itself, or the last entry is
              // left incomplete.
              zipArchive.closeEntry();
              zipArchive.close();
            }
            zipArchive = null;
            if (fos != null)
              fos.close();
            fos = null;
            configFile.Close();
          }
        }
			}

      // The watcher is dropped for the length of the save. Otherwise the save's own attribute
      // changes and file moves would raise Changed and DocumentOnDiskChanged. It is rebuilt
      // afterwards only if one existed before.
      bool iNeedToRedoTheWatcher = false;
      if (m_FileWatcher != null)
      {
        iNeedToRedoTheWatcher = true;
        m_FileWatcher.Changed -= new FileSystemEventHandler(m_FileWatcher_Changed);
        m_FileWatcher.Dispose();
        m_FileWatcher = null;
      }


      try
      {
        PreSave();
        iSaveWriteFiles();
        PostSave();
      }
      finally
      {
        // PostSave clears m_SaveTempFolderPath, so this cleanup runs only when PreSave,
        // iSaveWriteFiles or PostSave threw before that point. It removes the half-written temp
        // folder, and WorkingDirectory points back at the real directory.
        if (m_SaveTempFolderPath != null)
        {
          string dir = m_SaveTempFolderPath;
          m_SaveTempFolderPath = null;
          try
          {
            if (System.IO.Directory.Exists(dir))
              System.IO.Directory.Delete(dir, true);
          }
          catch
          {
            //Nothing...
          }
      }
      }
      if (iNeedToRedoTheWatcher && System.IO.Directory.Exists(WorkingDirectory))
      {
          m_FileWatcher = new System.IO.FileSystemWatcher(WorkingDirectory);
          m_FileWatcher.Filter = FileName;
          m_FileWatcher.NotifyFilter = NotifyFilters.Attributes;
          m_FileWatcher.Changed += m_FileWatcher_Changed;
          m_FileWatcher.EnableRaisingEvents = true;
      }
      if (Saved != null)
        Saved(this, new EventArgs());
    }

    public event EventHandler Saved;

    /// <summary>
    /// Prepares the temporary folder the files are written to before they replace the ones in the work dir.
    /// </summary>
    protected virtual void PreSave()
    {
      bool abortLoad = false;
      // Demand-load objects must be loaded before m_SaveTempFolderPath is set. After that,
      // WorkingDirectory points at the new, empty temp folder.
      LoadAllDemandLoadObjects(ref abortLoad);
      string tempFolderName = "Temp_" + DateTime.Now.ToString("s");
      // The "s" format contains colons, which are not legal in Windows file names.
      tempFolderName = FileUtils.MakeLegalFileName(tempFolderName);
      m_SaveTempFolderPath = System.IO.Path.Combine(WorkingDirectory, tempFolderName);
      try
      {
        System.IO.Directory.CreateDirectory(m_SaveTempFolderPath);
      }
      catch (Exception e)
      {
        GEException error = new GEException(GEExceptionResources.ErrorCreatingDirectory, e, m_SaveTempFolderPath);
        // Clears the path before rethrowing so WorkingDirectory does not keep pointing at a folder
        // that was never created.
        m_SaveTempFolderPath = null;
        throw error;
      }
    }

    /// <summary>
    /// Moves the written files from the temporary folder into the work dir, keeping a backup
    /// of the previous files if automatic backups are turned on.
    /// </summary>
    protected virtual void PostSave()
    {
      bool autoBackup = false;
      try
      {
        autoBackup = (bool)Global.Values["Application\\System\\AutoBackup"];
      }
      catch (GEException ex)
      {
        if (ex.ExceptionBaseText != GEExceptionResources.NoDefaultForGlobalValue)
          throw;
      }
      string tempFolder = m_SaveTempFolderPath;
      // Must come before any use of WorkingDirectory or ConfigFiles below. From here on they refer
      // to the real work dir, and tempFolder holds the written files.
      m_SaveTempFolderPath = null;

      string[] files = ConfigFiles;
      // A root-file-only save moves just the root file, plus the .live file for live views,
      // whatever else ConfigFiles would list.
      if (m_SaveRootFileOnly)
      {
        if (WorkingDirectory.Contains("Tools\\LiveViewTool\\" + Name) || WorkingDirectory.Contains("LiveViews\\" + Name))
          files = new string[] { FileName, Name + ".live" };
        else
          files = new string[] { FileName };
      }

      // Get rid of any backups of backups left behind.
      DeleteBackupsOfBackups(files);

      // Rotation per file: backup-of-backup is deleted, backup becomes backup-of-backup, current
      // becomes backup, temp becomes current. The second DeleteBackupsOfBackups then leaves
      // exactly one backup generation.
      if (autoBackup && !m_SaveRootFileOnly)
      {
        // Push the current backups back one generation.
        foreach (string file in files)
        {
          // Files the save did not write are left alone, together with their existing backups.
          if (!File.Exists(Path.Combine(tempFolder, file)))
            continue;
          string backupName = String.Format(GlobalResources.BackupOf, Path.GetFileName(file));
          string backupPath = Path.Combine(WorkingDirectory, Path.Combine(Path.GetDirectoryName(file), backupName));
          string olderBackupName = String.Format(GlobalResources.BackupOf, backupName);
          string olderBackupPath = Path.Combine(WorkingDirectory, Path.Combine(Path.GetDirectoryName(file), olderBackupName));
          try
          {
            if (File.Exists(backupPath))
            {
              FileAttributes attributes = File.GetAttributes(backupPath);
              // The read-only flag has to be cleared first or the move and delete fail.
              if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                File.SetAttributes(backupPath, attributes & ~FileAttributes.ReadOnly);
              File.Move(backupPath, olderBackupPath);
            }
          }
          catch (Exception ex)
          {
            throw new GEException(GEExceptionResources.FileBackupDeleteError, ex);
          }
        }
        // The current files become the backups.
        foreach (string file in files)
        {
          if (!File.Exists(Path.Combine(tempFolder, file)))
            continue;
          string currentPath = Path.Combine(WorkingDirectory, file);
          string backupName = String.Format(GlobalResources.BackupOf, Path.GetFileName(file));
          string backupPath = Path.Combine(WorkingDirectory, Path.Combine(Path.GetDirectoryName(file), backupName));
          try
          {
            if (File.Exists(currentPath))
              File.Move(currentPath, backupPath);
          }
          catch (Exception ex)
          {
            throw new GEException(GEExceptionResources.FileBackupCreateError, ex, Path.GetFileName(currentPath));
          }
        }
      }
      else
      {
        // No backups wanted, so the current files simply go.
        foreach (string file in files)
        {
          if (!File.Exists(Path.Combine(tempFolder, file)))
            continue;
          string currentPath = Path.Combine(WorkingDirectory, file);
          try
          {
            if (File.Exists(currentPath))
            {
              FileAttributes attributes = File.GetAttributes(currentPath);
              if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                File.SetAttributes(currentPath, attributes & ~FileAttributes.ReadOnly);
              File.Delete(currentPath);
            }
          }
          catch (Exception ex)
          {
            throw new GEException(GEExceptionResources.FileBackupCreateError, ex, Path.GetFileName(currentPath));
          }
        }
      }

      // Move the newly written files into place.
      foreach (string file in files)
      {
        string tempPath = Path.Combine(tempFolder, file);
        string targetPath = Path.Combine(WorkingDirectory, file);
        try
        {
          // A missing temp file means that file was not written; the current one stays.
          if (File.Exists(tempPath))
            File.Move(tempPath, targetPath);
        }
        catch (Exception ex)
        {
          throw new GEException(GEExceptionResources.FileBackupCreateError, ex, Path.GetFileName(targetPath));
        }
      }

      DeleteBackupsOfBackups(files);

      // The recursive delete also removes anything written to the temp folder that is not in the
      // files list.
      System.IO.Directory.Delete(tempFolder, true);
      // cf.dat lists the full set of files, so a root-file-only save leaves the existing one
      // untouched.
      if (!m_SaveRootFileOnly)
        WriteCFDatFile();
    }

    private void DeleteBackupsOfBackups(string[] files)
    {
      foreach (string file in files)
      {
        string backupName = String.Format(GlobalResources.BackupOf, Path.GetFileName(file));
        string olderBackupName = String.Format(GlobalResources.BackupOf, backupName);
        string olderBackupPath = Path.Combine(WorkingDirectory, Path.Combine(Path.GetDirectoryName(file), olderBackupName));
        try
        {
          if (File.Exists(olderBackupPath))
          {
            FileAttributes attributes = File.GetAttributes(olderBackupPath);
            if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
              File.SetAttributes(olderBackupPath, attributes & ~FileAttributes.ReadOnly);
            File.Delete(olderBackupPath);
          }
        }
        catch (Exception ex)
        {
          throw new GEException(GEExceptionResources.FileBackupDeleteError, ex);
        }
      }
    }

    /// <summary>
    /// Writes this component's document into the (temporary) work dir.
    /// </summary>
    protected virtual void iSaveWriteFiles()
    {
      string path = WorkingDirectory;
      System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(path);
      if (!dirInfo.Exists)
        dirInfo.Create();
      path = Path.Combine(WorkingDirectory, FileName);
      try
      {
        // XmlDocWriter.Version is static, so it is reset in the finally even when the write
        // throws.
        XmlDocWriter.Version = XmlDocWriterEx.ConfigToolVersion;
        XmlDocWriter.WriteToFile(this, path, XmlOptions.None);
        // After a successful write the document is at the current version, so the next save makes
        // no upgrade backup. The modification time is taken from the file in the temp folder.
        m_ReadinVersion = null;
        m_ReadOnly = false;
        m_ReadFileModifiedTime = File.GetLastWriteTimeUtc(path);
      }
      finally
      {
        XmlDocWriter.Version = null;
      }
    }

    public virtual DateTime DocumentModificationTime
    {
      get { return m_LastModificationTime; }
      set
      {
        // Changes made while attributes or files are being read in are not modification times.
        if (!m_LoadingComponentAttributes && !XmlDocReaderEx.ReadingFiles)
          m_LastModificationTime = value;
      }
    }

    public virtual bool IsProductInstalledCorrectly(out string errorText)
    {
      errorText = null;
      return true;
    }

    public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
    {
      writer.WriteAttr("Name", Name);
      writer.WriteAttr("Description", Description);
    }

    public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
    {
      // The previous flag value is restored, not cleared, so nested imports keep the outer load's
      // suppression of DocumentModificationTime.
      bool wasLoading = m_LoadingComponentAttributes;
      try
      {
        m_LoadingComponentAttributes = true;
        if (m_bTestForReadOnly)
          TestForReadOnly();
        // An empty or missing doc version leaves m_ReadinVersion as it was.
        if (!String.IsNullOrEmpty(reader.DocVersion))
          m_ReadinVersion = Version.Parse(reader.DocVersion);
        // The Name setter may rebuild a watcher against the new name. It is replaced below with
        // one for the directory just read.
        Name = reader.AttrToString("Name");
        if (reader.HasAttribute("Description"))
          Description = reader.AttrToString("Description");
        m_ReadFileModifiedTime = File.GetLastWriteTimeUtc(reader.SourceName);
        if (m_FileWatcher != null)
        {
          m_FileWatcher.Dispose();
          m_FileWatcher = null;
        }
        InitializeFileWatcher();
      }
      finally
      {
        m_LoadingComponentAttributes = wasLoading;
      }
    }

    public DateTime ReadFileModifiedTime
    {
      get { return m_ReadFileModifiedTime; }
    }

    public event FileSystemEventHandlerEx DocumentOnDiskChanged;

    protected void m_FileWatcher_Changed(object sender, FileSystemEventArgs e)
    {
      if (System.IO.File.Exists(e.FullPath))
      {
        TestForReadOnly();
        // The old time is kept so handlers get both the previous and the new write time.
        DateTime lastModificationDate = m_ReadFileModifiedTime;
        // There's a very unlikely case where the file has been deleted.
        if (System.IO.File.Exists(e.FullPath))
          m_ReadFileModifiedTime = System.IO.File.GetLastWriteTimeUtc(e.FullPath);
        if (DocumentOnDiskChanged != null)
          this.DocumentOnDiskChanged(sender, e, lastModificationDate);
      }
    }

    /// <summary>
    /// This is called when we load a schematic that did not alter the tool to do full
    /// referencing at load. 
    /// </summary>
    public void InitializeFileWatcher()
    {
      if (m_FileWatcher == null && System.IO.Directory.Exists(WorkingDirectory))
      {
        // Clear for potential new name.
        m_FileWatcher = new System.IO.FileSystemWatcher(WorkingDirectory);
        m_FileWatcher.Filter = FileName;
        // Check whether we changed attributes or we've moved to a different directory.
        m_FileWatcher.NotifyFilter = NotifyFilters.Attributes;
        m_FileWatcher.Changed += m_FileWatcher_Changed;
        m_FileWatcher.EnableRaisingEvents = true;
      }
    }
    public void UnInitializeFileWatcher()
    {
      if (m_FileWatcher != null)
      {
        m_FileWatcher.Changed -= new FileSystemEventHandler(m_FileWatcher_Changed);
        m_FileWatcher.Dispose();
        m_FileWatcher = null;
      }
    }
    public virtual void Dispose()
    {
      if (m_FileWatcher != null)
      {
        m_FileWatcher.Changed -= new FileSystemEventHandler(m_FileWatcher_Changed);
        m_FileWatcher.Dispose();
        m_FileWatcher = null;
      }
    }
    /// <summary>
    /// Write out the new CF.dat file which tells us how to find all the files to rename them.
    /// </summary>
    public void WriteCFDatFile()
    {
      try
      {
        String CFDatFileName = System.IO.Path.Combine(WorkingDirectory,"cf.dat");
        StringCollection liveTextFileContents = new StringCollection();

        //Save off the LiveViews and Watches entries in the file, those are the only ones we're supposed to keep in getting rid of that import step.
        if (File.Exists(CFDatFileName))
        {
          using (StreamReader rfile = new StreamReader(System.IO.Path.Combine(WorkingDirectory, "cf.dat"), System.Text.Encoding.Default))
          {
            while (rfile.Peek() >= 0)
            {
              string strLine = rfile.ReadLine();
              if (strLine.Contains("LiveViews\\") || strLine.Contains("Watches\\"))
                liveTextFileContents.Add(strLine);
            }
          }
        }
        //Write out the config file contents.
        if (File.Exists(CFDatFileName))
        {
          if ((File.GetAttributes(CFDatFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            File.SetAttributes(CFDatFileName, FileAttributes.Normal);
        }
        using (StreamWriter wfile = new System.IO.StreamWriter(System.IO.Path.Combine(WorkingDirectory, "cf.dat"), false))
        {
          foreach (string strLine in ConfigFiles)
            wfile.WriteLine(strLine);

          //Write out the contents we saved above.
          if (liveTextFileContents.Count != 0)
          {
            foreach (string strLine in liveTextFileContents)
              wfile.WriteLine(strLine);
          }
        }
      }
      catch (Exception e)
      {
        // Failures are reported, not thrown, so a save whose files are already in place does not
        // fail afterwards.
        ErrorContext.ReportError(this, ErrorType.Error, e);
      }
    }

    DateTime ISystemComponentInternal.ConstructedTime
    {
      get { return m_ConstructedTime; }
    }
    #endregion
  }
  #endregion
}
