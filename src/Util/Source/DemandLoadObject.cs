using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using QuataTro.Automation;
using QuataTro.InternalInterfaces;

namespace QuataTro.Util
{
	/// <summary>
	/// Wraps an object kept in its own XML file so it is read only when first needed. The owning
	/// document stores just Name and FileInfo as attributes.
	/// </summary>
	public abstract class DemandLoadObjectBase
    : IDemandLoadObject, IXmlSerialize, IXmlSerializable
    {
		#region XmlElementName 
		public const string XmlElementName = "DLObject";
		#endregion

		#region Constructors

        public DemandLoadObjectBase()
        {
			m_FileInfo = new XmlFileInfo();
        }

        public DemandLoadObjectBase(ISystemComponent systemComponent)
		{
			m_FileInfo = new XmlFileInfo(systemComponent);
		}

		public DemandLoadObjectBase(
			string name, 
			string fileName, 
			string dirName, 
			bool isImportOnly)
        {
			GEException.CheckForNullOrEmptyArgument(name, "name");
			GEException.CheckForNullOrEmptyArgument(fileName, "fileName");

			m_Name = name;
			m_FileInfo = new XmlFileInfo(
				fileName, 
				dirName, 
				null,
				isImportOnly);
        }

		public DemandLoadObjectBase(
			string name,
			string fileName,
			ISystemComponent systemComponent,
			bool isImportOnly)
		{
			GEException.CheckForNullOrEmptyArgument(name, "name");
			GEException.CheckForNullOrEmptyArgument(fileName, "fileName");

			m_Name = name;
			m_FileInfo = new XmlFileInfo(
				fileName,
				null,
				systemComponent,
				isImportOnly);
		}
		#endregion

		#region IDemandLoadObject

		protected string m_Name;
		protected LoadDelegate m_LoadDelegate;
		protected bool m_IsLoaded;
		protected XmlFileInfo m_FileInfo;
		protected XmlReaderEventHandler m_XmlEventHandler;

		#region XmlEventHandler

		public XmlReaderEventHandler XmlEventHandler
		{
			get { return m_XmlEventHandler; }
			set { m_XmlEventHandler = value; }
		}
		#endregion

		#region FileInfo

		public IXmlFileInfo FileInfo
		{
			get { return m_FileInfo; }
		}
		#endregion
		#region Name

		public virtual string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
		#endregion
		#region LoadDelegate

		public LoadDelegate LoadDelegate
		{
			set { m_LoadDelegate = value; }
		}
		#endregion
		#region IsLoaded

		public bool IsLoaded
		{
			get 
			{ 
				return m_IsLoaded;
			}
		}
		#endregion

		#region DeleteFile

		public virtual void DeleteFile()
		{
			this.FileInfo.DeleteFile();
		}
		#endregion
		#region Load

		public object Load()
		{
			// The delegate supplies the object the file is read into; without one the read starts
			// from null.
			if(m_LoadDelegate != null)
			{
				object target = m_LoadDelegate(this);
				return this.Load(target);
			}
			
			return this.Load(null);
		}

        public abstract object Load(Object target);

		#endregion
		#region Unload

		public abstract object Target
		{
			get;
			set;
		}

		public abstract void Unload();

		#endregion

		#region Save

		public virtual void Save()
		{
			//Ignore output if it is import only or hasn't been loaded.

			if(this.FileInfo.IsImportOnly || !this.IsLoaded)
			{
				return;
			}

			Object target = this.Target;

			if(target == null)
			{
				//if it is null, it probably means that the file was deleted.
				//before saving, there was no file to preserve, so it just turned to null.
				//make sure the file has been deleted.
				DeleteFile();
				return;
			}

			string filePath = FileInfo.FilePath();

			if(filePath == null || filePath.Length == 0)
			{
				throw new GEFatalException(String.Format(
					"{0} has an null or empty file name and cannot be saved.", Name));
			}
			// Only the file name part of the returned path is kept; the directory stays whatever
			// FileInfo already resolves.
			string fileName = XmlDocWriterEx.WriteToFile(target, filePath);

			//fileName in this case can have a different sequence number added to it.
			FileInfo.FileName = Path.GetFileName(fileName);
		}
		#endregion

		#region Import/Export XML

		public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			Name = reader.AttrToString("Name");
			m_FileInfo.ImportXmlAttributes(reader);
		}

		public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			if (m_FileInfo.ImportXmlElement(reader))
			{
				return true;
			}
			return false;
		}

		public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			writer.WriteAttr("Name", Name);
			m_FileInfo.ExportXmlAttributes(writer);
		}

		public virtual void ExportXmlElements(IXmlTextWriterEx writer)
		{
			m_FileInfo.ExportXmlElements(writer);
		}
		#endregion
		#endregion
	}

	public class DemandLoadObject 
	: DemandLoadObjectBase, IDemandLoadObject
	{
        public DemandLoadObject()
            :
                                base()
        {
        }
        public DemandLoadObject(
			string name, 
			string fileName, 
			string dirName, 
			bool isImportOnly)
            :
                                base(name, fileName, dirName, isImportOnly)
        {
		}

		public DemandLoadObject(
			string name,
			string fileName,
			ISystemComponent systemComponent,
			bool isImportOnly)
		:
				base(name, fileName, systemComponent, isImportOnly)
		{
		}

		public DemandLoadObject(ISystemComponent systemComponent)
			:
				base(systemComponent)
		{
		}
		#region IDemandLoadObject

		protected object m_Target;

		#region Target
		public override object Target
		{
			// Reading Target on an unloaded object loads it from disk as a side effect, so lookups
			// and enumerations over targets can hit the file system or throw.
			get 
			{ 
				if(!m_IsLoaded)
				{
					return Load();
				}
				return m_Target; 
			}
			set 
			{
				m_Target = value;
				// Keeps an IFileEntity target's DLO pointing at this wrapper.
				if (m_Target is IFileEntity )
				{
					IFileEntity f = (IFileEntity) m_Target;
					f.DLO = this;
				}
				// Assigning null marks the object unloaded, so the next Target read reloads from
				// the file instead of returning null.
				m_IsLoaded =
					(value == null) ? false : true;
			}
		}
		#endregion
		#region Load

		public override object Load(object target)
		{
			string fileName = FileInfo.FilePath();
			// With no resolvable path the given target is returned unchanged and IsLoaded is not
			// set, so later Target reads try to load again.
			if(fileName != null)
			{
				m_Target = XmlDocReaderEx.ReadFile(
					fileName, 
					m_XmlEventHandler, 
					target,
					null);

				m_IsLoaded = true;
				return  m_Target;
			}
			return target;
		}
		#endregion
		#region Unload

		public override void Unload()
		{
			// After this, Target re-reads the file, so in-memory changes not yet saved are
			// dropped, and Save skips the object until it is loaded again.
			m_IsLoaded = false;
			m_Target = null;
		}
		#endregion
		#endregion
	}
	/// <summary>
	/// Demand-loaded object owned by a parent. The parent becomes the reader context when its file
	/// is read.
	/// </summary>
	public class ChildDemandLoadObject 
	: DemandLoadObject, IDemandLoadObject
	{
		#region Constructors

		public ChildDemandLoadObject(Object parent)
		: base()
		{
			m_Parent = parent;
			// With "." FilePath resolves straight to the working directory, while DirName reports
			// "." instead of falling back to the working directory path.
			FileInfo.DirName = ".";
		}

		public ChildDemandLoadObject(
			IFileEntity target, string dirName, bool isImportOnly, Object parent, bool exportDirName)
			: base(
				target.Name,
				target.FileName, 
				dirName, 
				isImportOnly)
		{		
			// Assigning Target also sets IsLoaded, so a freshly wrapped object counts as loaded
			// and is written by the next Save.
			Target = target;
			m_FileType = target.FileType;
			m_Parent = parent;
			target.DLO = this;
			FileInfo.ExportDirName = exportDirName;
			// Only a null dirName is replaced by "."; an explicit directory is kept.
			if(dirName == null)
			{
				FileInfo.DirName = ".";
			}
		}

		public ChildDemandLoadObject(Object parent, ISystemComponent systemComponent)
		: base(systemComponent)
		{
			GEException.CheckForNullArgument(systemComponent, "systemComponent");
			m_Parent = parent;
			FileInfo.DirName = ".";
		}

		public ChildDemandLoadObject(
			IFileEntity target, ISystemComponent systemComponent, bool isImportOnly, Object parent, bool exportDirName)
			: base(
			target.Name,
			target.FileName,
			systemComponent,
			isImportOnly)
		{
			GEException.CheckForNullArgument(systemComponent, "systemComponent");

			Target = target;
			m_FileType = target.FileType;
			m_Parent = parent;
			target.DLO = this;

			//even with a system component, we want to maintain compatibility with 
			//children that are unreferenced, or initialized with no system component.
			FileInfo.DirName = ".";
			FileInfo.ExportDirName = exportDirName;
		}
		#endregion

		#region protected extensions
		protected Object m_Parent;
		protected string m_Description;
		protected string m_FileType;

		#region Description
		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; }
		}
		#endregion
		#region FileType
		public string FileType
		{
			get { return m_FileType; }
		}
		#endregion
		#endregion

		#region virtuals overridden
		#region Import/Export XML

		public override void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			Name = reader.AttrToString("Name");
			// Unlike ReadFile, this assigns the parent even when it is null.
			reader.ParentContext = m_Parent;
			// Desc and Type are optional; when absent the current values are kept.
			if (reader.HasAttribute("Desc"))
			{
				m_Description = reader.AttrToString();
			}
			if (reader.HasAttribute("Type"))
			{
				m_FileType = reader.AttrToString();
			}
			m_FileInfo.ImportXmlAttributes(reader);
		}

		public override bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			if (m_FileInfo.ImportXmlElement(reader))
			{
				return true;
			}
			return false;
		}

		public override void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			writer.WriteAttr("Name", Name);
			writer.WriteAttr("Desc", Description);
			writer.WriteAttr("Type", m_FileType);
			m_FileInfo.ExportXmlAttributes(writer);
		}

		public override void ExportXmlElements(IXmlTextWriterEx writer)
		{
			m_FileInfo.ExportXmlElements(writer);
		}

        public Object ReadFile(string fileName, XmlReaderEventHandler eventHandler, Object readerObject)
		{
			XmlTextReaderEx innerReader = null;
			XmlDocReader reader = null;
			Object readTarget = null;

			try
			{
				innerReader = XmlTextReaderEx.Create(fileName);
				
				if(eventHandler != null)
				{
					// The handler is attached before reading so it sees every event for this file.
					innerReader.ReaderEvent += eventHandler;
				}

				reader = new XmlDocReader();
				if(m_Parent != null) 
				{ 
					innerReader.ParentContext = m_Parent; 
				}

				readTarget = reader.Read(innerReader, readerObject);
			}
			finally
			{
				// The reader is closed even when Read throws; the exception still propagates.
				if(innerReader != null)
				{
					innerReader.Close();
				}
			}
			return readTarget;
		}

		#endregion
		#endregion

		#region Name
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
		#endregion

		#region Load
		public override object Load(Object target)
		{
			string fileName = FileInfo.FilePath();
			// With no resolvable path, an IBlockLibraries parent lends its Container as the system
			// component. The cast throws if that Container is not an ISystemComponent, and the
			// assignment stays on FileInfo after this call.
			if(fileName == null && m_Parent is IBlockLibraries)
			{
				FileInfo.SystemComponent = (ISystemComponent) ((IBlockLibraries) m_Parent).Container;
				fileName = FileInfo.FilePath();
			}
			if(fileName == null)
			{
				return null;
			}

			
			// The file is looked for under two names that differ only by a leading underscore,
			// which marks an imported copy. If neither exists, null is returned and the object
			// stays unloaded.
			if(!File.Exists(fileName))
			{
				// FileName is non-empty here, because FilePath returns null for an empty name, so
				// index 0 is valid.
				bool isImported =
					(FileInfo.FileName[0] == '_') ? true : false;
				if(isImported)
				{
					//it has been marked as imported.  Check to see 
					//if the imported file is there without the
					//"import" mark.
					string folderPath = Path.GetDirectoryName(fileName);
					string fileName2 = 
						Path.GetFileName(fileName).TrimStart(new char[]{'_'});
					string filePath2 =
						Path.Combine(folderPath, fileName2);

					// Example: "_Pump.xml" is missing but "Pump.xml" exists, so the file is
					// renamed to "_Pump.xml" and read under the marked name. TrimStart strips
					// every leading underscore, so "__Pump.xml" also looks for "Pump.xml".
					if(File.Exists(filePath2))
					{
						//remove the import indicator
						File.Move(filePath2, fileName);
					}
					else
					{
						//cannot find the file - 
						//it probably doesn't exist anymore
						return null;
					}
				}
				else
				{
					//check to see if it has been marked imported
					string folderPath = Path.GetDirectoryName(fileName);
					string fileName2 = Path.GetFileName(fileName);
					fileName2 = '_' + fileName2;
					string filePath2 = Path.Combine(folderPath, fileName2);

					// Example: "Pump.xml" is missing but "_Pump.xml" exists, so FileInfo.FileName
					// switches to the marked name and later saves and exports use it.
					if(File.Exists(filePath2))
					{
						FileInfo.FileName = fileName2;
						fileName = filePath2;
					}
					else
					{
						//cannot find the file - probably deleted.
						return null;
					}
				}
			}

			// The object read must implement IFileEntity; any other result, including null, throws
			// on the next line after m_Target has already been replaced and before IsLoaded is
			// set.
			m_Target = ReadFile(fileName, m_XmlEventHandler, target);
			((IFileEntity) m_Target).DLO = this;
			m_IsLoaded = true;
			return m_Target;
		}
		#endregion
	}

	public class DemandLoadObjectDictionaryEnumerator 
	: IEnumerator
	{
		#region Constructors

		public DemandLoadObjectDictionaryEnumerator(IDictionary dloHash) 
		{
			// Current maps each dictionary value to its target, loading it on demand; every value
			// must be an IDemandLoadObject.
			m_DictionaryEnumerator = dloHash.GetEnumerator();
		}
		#region Current

		public object Current
		{
			get 
			{
				return ((IDemandLoadObject) m_DictionaryEnumerator.Value).Target; 
			}
		}

		#endregion
		#endregion

		#region IEnumerator

		private IDictionaryEnumerator m_DictionaryEnumerator;

		#region MoveNext

		public bool MoveNext()
		{
			return m_DictionaryEnumerator.MoveNext(); 
		}
		#endregion
		#region Reset

		public void Reset()
		{
			m_DictionaryEnumerator.Reset();
		}
		#endregion
		#endregion
	}

	public class DemandLoadObjectListEnumerator 
	: System.Collections.IEnumerator
	{
		#region Constructors

		public DemandLoadObjectListEnumerator(IEnumerator listEnumerator)
		{
			m_ListEnumerator = listEnumerator;
		}

		#region Current

		public object Current
		{
			get 
			{
				// Returns the target rather than the wrapper, loading it if needed; every element
				// must be an IDemandLoadObject.
				return ((IDemandLoadObject) m_ListEnumerator.Current).Target; 
			}
		}

		#endregion
		#endregion

		#region IEnumerator

		private IEnumerator m_ListEnumerator;

		#region MoveNext

		public bool MoveNext()
		{
			return m_ListEnumerator.MoveNext(); 
		}
		#endregion
		#region Reset

		public void Reset()
		{
			m_ListEnumerator.Reset();
		}
		#endregion
		#endregion
	}

	
	/// <summary>
	/// Lowercases values with current-culture rules before storing or looking them up. These
	/// members hide rather than override, so calls made through a StringCollection reference skip
	/// the lowercasing. Null passes through unchanged.
	/// </summary>
	public class CaseInsensitiveStringCollection
	:StringCollection
	{
		#region Add

		public new int Add(string value)
		{
			if(value != null)
			{
				value = value.ToLower();
			}
			return base.Add(value);
		}
		#endregion
		#region Contains

		public new bool Contains(string value)
		{
			if(value != null)
			{
				value = value.ToLower();
			}
			return base.Contains(value);
		}
		#endregion
		#region Remove

		public new void Remove(string value)
		{
			if(value != null)
			{
				value = value.ToLower();
			}

			base.Remove(value);
		}
		#endregion
	}
	
	/// <summary>
	/// This class is responsible for creating a list of DemandLoadObjects and
	/// can perform mass concurrent saves.
	/// </summary>
	public class DemandLoadObjectList
		: IDemandLoadObjectList
	{
		#region Fields and Properties

		/// <summary>
		/// stored as lowercase for case insensitive "file system emulation"
		/// </summary>
		protected CaseInsensitiveStringCollection m_FilesToDelete;
        protected ArrayList m_List = new ArrayList();
        protected ISystemComponent m_SystemComponent;
		#endregion

		#region Constructors

		public DemandLoadObjectList()
		{
			m_FilesToDelete = new CaseInsensitiveStringCollection();
		}

		/// <summary>
		/// The set is kept by reference, so lists built on the same set queue and cancel deletions
		/// in one place.
		/// </summary>
		public DemandLoadObjectList(
			CaseInsensitiveStringCollection filesToDelete)
		{
			m_FilesToDelete = filesToDelete;
		}
		#endregion

		#region SystemComponent

		/// <summary>
		/// Gets/sets the SystemComponent associated with this list.  It allows the
		/// AllDemandLoadObject list to associate with the attached system component.
		/// </summary>
		public ISystemComponent SystemComponent
		{
			get { return m_SystemComponent; }
			set { m_SystemComponent = value; }
		}
		#endregion

		#region IDemandLoadObjectList

		#region lookup
		/// <summary>
		/// indexer - gets the demand load object based on name.
		/// </summary>
		/// <param name="name">object name to look up</param>
		/// <returns>IDemandLoadObject associated with the name.</returns>
		public IDemandLoadObject this[string name]
		{
			get
			{
				foreach(IDemandLoadObject dlo in m_List)
				{
					// Case-insensitive; the first match wins, so a duplicate name shadows later
					// entries.
					if(string.Compare(name, dlo.Name, true) == 0)
					{
						return dlo;
					}
				}
				return null;
			}
		}
		#endregion
		#region Add/Insert

		public void Add(IDemandLoadObject dlo)
		{
			GEException.CheckForNullArgument(dlo, "dlo");
			m_List.Add(dlo);

			//required to support the application of the same name on the same com system.
			//until we change the schema to fix this, we'll also need the feature to work
			//on another port.
			string filePath = dlo.FileInfo.FilePath();
			// Re-adding an object whose path is queued for deletion cancels that deletion, so
			// SaveObjects will not remove the file it is about to write.
			if(m_FilesToDelete.Contains(filePath))
			{
				m_FilesToDelete.Remove(filePath);
			}
		}

		public void Insert(int index, IDemandLoadObject dlo)
		{
			GEException.CheckForNullArgument(dlo, "dlo");
			m_List.Insert(index, dlo);

			//required to support the application of the same name on the same com system.
			//until we change the schema to fix this, we'll also need the feature to work
			//on another port.
			string filePath = dlo.FileInfo.FilePath();
			if(m_FilesToDelete.Contains(filePath))
			{
				m_FilesToDelete.Remove(filePath);
			}
		}
		#endregion

		#region list features
		/// <summary>
		/// Gets the IDemandLoadObject at an index.  Warning: Does not reorder the
		/// list based on the XML specified Order.  The list that is returned reflects 
		/// the order in which the objects were retrieved in the import.
		/// </summary>
		public IDemandLoadObject this[int index]
		{
			get { return (IDemandLoadObject) m_List[index]; }
		}

		public void Remove(IDemandLoadObject item, bool deleteFileAtSave)
		{
			if(item == null)
			{
				return;
			}
			m_List.Remove(item);
			// Import-only files are never queued for deletion, and a path is queued at most once.
			if(deleteFileAtSave && !item.FileInfo.IsImportOnly)
			{
				string filePath = item.FileInfo.FilePath();
				if(!m_FilesToDelete.Contains(filePath))
				{
					m_FilesToDelete.Add(filePath);
				}
			}
		}

		/// <summary>
		/// Removes a DemandLoadObject (DLO) from list.  Supports deletion of the DLO
		/// file.
		/// </summary>
		/// <param name="name">name of DLO to remove.</param>
		/// <param name="deleteFileAtSave">delete the DLO file once the list is saved.</param>
		public void Remove(string name, bool deleteFileAtSave)
		{
			IDemandLoadObject item = this[name];
			this.Remove(item, deleteFileAtSave);
		}

		public void Clear(bool deleteFileAtSave)
		{
			if(!deleteFileAtSave)
			{
				m_List.Clear();
			}
			else
			{
				// Every non-import-only path is queued before the list is emptied.
				foreach(IDemandLoadObject dlo in m_List)
				{
					if(!dlo.FileInfo.IsImportOnly)
					{
						string filePath = dlo.FileInfo.FilePath();
						if(!m_FilesToDelete.Contains(filePath))
						{
							m_FilesToDelete.Add(filePath);
						}
					}
				}
				m_List.Clear();
			}
		}

		/// <summary>
		/// This method is special in that it also works with ".rp" and ".ip" and any other
		/// extension templates.  Obviously if there is more than one file with the same
		/// base name and different extensions, it won't work properly.
		/// </summary>
		/// <param name="name">name of the DemandLoadObject - can include a path</param>
		/// <returns>true if the demand load object is in the list.</returns>
		public bool Contains(string name)
		{
			char[] delimiter = new char[]{'\\', '/', ':'};
			// Example: "Pump" matches by name alone. "Lib\Pump.rp" matches an object named "Pump"
			// whose DirName is "Lib", both compared case-insensitively. A null name throws here.
			if(name.IndexOfAny(delimiter) == -1)
			{
				//prefix by path not available - that is, just name with no path - is easy.
				return (this[name] != null);
			}

			//harder - the path was included in the name:
			//check both the dir path and the name without the path.
			string nameWithoutPath = Path.GetFileNameWithoutExtension(name);
			// Iterating this rather than m_List runs GetEnumerator, which first pushes the list's
			// system component into every object.
			foreach(IDemandLoadObject dlo in this)
			{
				if(0 == string.Compare(dlo.Name, nameWithoutPath, true) &&
					0 == string.Compare(dlo.FileInfo.DirName, Path.GetDirectoryName(name), true))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies all of the DLO's to an array of IDemandLoadObject.  It's
		/// mainly useful for saving all the files when they are changed.
		/// </summary>
		public void CopyTo(IDemandLoadObject[] array, int index)
		{
			GEException.CheckForNullArgument(array, "array");

			m_List.CopyTo(array, index);			
		}

		public int Count
		{
			get { return m_List.Count; }
		}

		public string[] Names
		{
			get
			{
				ArrayList nameList = new ArrayList(m_List.Count);
				foreach(IDemandLoadObject dlo in m_List)
				{
					nameList.Add(dlo.Name);
				}
				return (string[]) nameList.ToArray(typeof(string));
			}

		}

		public string[] FileNames
		{
			get
			{
				ArrayList nameList = new ArrayList(m_List.Count);
				string fileName;
				foreach(IDemandLoadObject dlo in m_List)
				{
					fileName = dlo.FileInfo.FileName;
					nameList.Add(fileName);
				}
				return (string[]) nameList.ToArray(typeof(string));
			}

		}

		public string[] FilePaths
		{
			get
			{
				ArrayList nameList = new ArrayList(m_List.Count);
				string filePath;
				foreach(IDemandLoadObject dlo in m_List)
				{
					filePath = dlo.FileInfo.FilePath();
					nameList.Add(filePath);
				}
				return (string[]) nameList.ToArray(typeof(string));
			}

		}
		#endregion
		#region Save

		/// <summary>
		/// Save the File entities
		/// </summary>
		public void SaveObjects()
		{
			string filePath;

			/*
			 * Save the files
			 * --------------
			 */
			foreach(IDemandLoadObject dlo in m_List)
			{
				filePath = dlo.FileInfo.FilePath();

				//If the object was deleted and then saved again,
				//Remove it from the FilesToDelete list.
				if(m_FilesToDelete.Contains(filePath))
				{
					m_FilesToDelete.Remove(filePath);
				}
				dlo.Save();
			}

			/*
			 * Delete the files
			 * ---------------
			 */
			foreach(string fTD in m_FilesToDelete)
			{
				if(File.Exists(fTD))
				{
					try
					{
						// Paths remain in m_FilesToDelete after this pass, whether or not deletion
						// succeeded.
						File.Delete(fTD);
					}
					catch(Exception)
					{
						//a file that cannot be deleted is left in place.
					}
				}
			}
		}
		#endregion

		#region Load
		/// <summary>
		/// Load the actual object entity from this demand load object.
		/// </summary>
		/// <param name="name">name of the demand load object.</param>
		public Object Load(string name)
		{
			IDemandLoadObject dlo = this[name];

			if(dlo == null)
			{
				return null;
			}

			return dlo.Load();
		}
		#endregion
		#region Unload

		public void Unload(string name)
		{
			IDemandLoadObject dlo = this[name];
			if(dlo != null)
			{
				dlo.Unload();
			}
		}
		#endregion
		#region Target

		/// <summary>
		/// return the object associated with the this dlo.
		/// </summary>
		/// <param name="name">name of the dlo.</param>
		/// <returns>object associated with the name.</returns>
		public object Target(string name)
		{
			IDemandLoadObject dlo = this[name];
			if(dlo == null)
			{
				return null;
			}
			
			return dlo.Target;
		}

		public Object Target(string name, ISystemComponent comp)
		{
			IDemandLoadObject dlo = this[name];
			if(dlo == null)
			{
				return null;
			}

			// The component assignment persists on the object after this call.
			dlo.FileInfo.SystemComponent = comp;
			IProtected p = null;
			Protection prot = null;

			// Protection is lifted only when a load is about to happen; an already-loaded target
			// is returned without touching it.
			if (!dlo.IsLoaded && comp is IProtected)
			{
				// A protected system can't read in protected files.  Disable the protection here.
				// Then enable it again.
				p = comp as IProtected;
				if (p != null)
				{
					prot = p.Protection as Protection;
					if (prot != null)
					{
						prot.Enabled = false;
					}
				}
			}

			object o;
			try
			{
				o = dlo.Target;
			}
			finally
			{
				// Runs even if loading throws, and sets Enabled to true regardless of its value
				// before.
				if (prot != null)
				{
					prot.Enabled = true;
				}
			}

			return o;
		}

		#endregion

		#region GetEnumerator

		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			//This seems like the only place to update the system component 
			//reference on all of the DLO's in a list.  Any function that uses
			//if/can only operate with the GetEnumerator().
			//If the list is initialized with no ISystemComponent
			//(as in the case of the Project), then the DLO's must be
			//specifically initialized in a function. 
			//Some lists do not need a system component (routines) and are
			//initialized that way.
            if (m_SystemComponent != null)
            {
                // Each object's component is overwritten on every enumeration. A null list
                // component leaves the objects' own components as they are.
                foreach (IDemandLoadObject d in m_List)
                {
                    d.FileInfo.SystemComponent = m_SystemComponent;
                }
            }
            return m_List.GetEnumerator();
		}
		#endregion

		#region IndexOf

		/// <summary>
		/// return the index (if there is one) of this item.
		/// </summary>
		/// <param name="item">an object of a specific type</param>
		/// <returns>an index into the list, which would return this item from the get indexer</returns>
		public int IndexOf(object item)
		{
			foreach(IDemandLoadObject dlo in m_List)
			{
				// Only loaded objects are compared, so the search never triggers a load;
				// comparison is by reference.
				if(dlo.IsLoaded && item == dlo.Target)
				{
					return m_List.IndexOf(dlo);
				}
			}
			return -1;
		}
		#endregion
		#region ChangeXmlEventHandler
		/// <summary>
		/// Change the XmlEventHandler to a different delegate that is fired internally to customize the
		/// loading of an XML file into the target.
		/// </summary>
		/// <param name="handler">reference to delegate set internally.</param>
		public void ChangeXmlEventHandler(XmlReaderEventHandler handler)
		{
			foreach(IDemandLoadObject dlo in m_List)
			{
				dlo.XmlEventHandler = handler;
			}
		}
		#endregion
		#region Targets

		/// <summary>
		/// This special collection in combination with the enumerator is
		/// used to index the collection and supply the target, rather
		/// than the DLO.
		/// </summary>
		internal class TargetsCollection
			: System.Collections.ICollection
		{
			#region Constructors

			internal TargetsCollection(ICollection dloColl)
			{
				m_DloColl = dloColl;
			}
			#endregion

			#region System.Collections.ICollection

			#region Contents

			// CopyTo ------------------------------
			public void CopyTo(Array array, int index)
			{
				m_DloColl.CopyTo(array, index); 
			}

			// Count ------------------------------
			public int Count
			{
				get 
				{
					return m_DloColl.Count; 
				}
			}

			// IsSynchronized ------------------------------
			public bool IsSynchronized
			{
				get 
				{
					return m_DloColl.IsSynchronized; 
				}
			}

			// SyncRoot ------------------------------
			public object SyncRoot
			{
				get 
				{
					return m_DloColl.SyncRoot; 
				}
			}

			#endregion

			#region Private Members

			protected ICollection m_DloColl;

			#endregion
			#endregion

			#region System.Collections.IEnumerable

			#region Contents

			// GetEnumerator ------------------------------
			public IEnumerator GetEnumerator()
			{
				// Yields targets, loading each on demand. It reads the collection directly and so
				// skips the component push in DemandLoadObjectList.GetEnumerator.
				return new DemandLoadObjectListEnumerator(m_DloColl.GetEnumerator()); 
			}
			#endregion
			#endregion
		}

		public System.Collections.ICollection Targets
		{
			get
			{
				// A new wrapper over the live list on every call, so later additions show up in
				// it.
				return new TargetsCollection(m_List);
			}
		}
		#endregion

		#endregion
	}

	/// <summary>
	/// In general always try to avoid using this object.
	/// </summary>
	//
	// The need for this class is the result of the need to operate between two
	// systems, each of which uses the DLOList objects in a highly inter-dependent
	// fashion - making for a messy interface to manage the two lists with
	// different properties.
	public class DemandLoadObjectListWithNoHacks
		: IDemandLoadObjectList
	{
		#region Constructors

		/// <summary>
		/// Creates a list with its own collection of files to delete and no
		/// system component.
		/// </summary>
		public DemandLoadObjectListWithNoHacks()
		{
			_list = new DemandLoadObjectList();
            // With no system component, enumeration never overwrites the components the objects
            // already have.
            _list.SystemComponent = null;
		}

		public DemandLoadObjectListWithNoHacks(CaseInsensitiveStringCollection filesToDelete)
		{
			_list = new DemandLoadObjectList(filesToDelete);
		    _list.SystemComponent = null;
		}
		#endregion

		#region IDemandLoadObjectList

		DemandLoadObjectList _list;

		#region lookup
		public IDemandLoadObject this[string name]
		{
			get
			{
				return _list[name];
			}
		}
		#endregion
		#region Add/Insert


		public void Add(IDemandLoadObject dlo)
		{
			_list.Add(dlo);
		}

		public void Insert(int index, IDemandLoadObject dlo)
		{
			_list.Insert(index, dlo);
		}
		#endregion

		#region list features
		public IDemandLoadObject this[int index]
		{
			get { return _list[index]; }
		}

		public void Remove(IDemandLoadObject item, bool deleteFileAtSave)
		{
			_list.Remove(item, deleteFileAtSave);
		}

		public void Remove(string name, bool deleteFileAtSave)
		{
			_list.Remove(name, deleteFileAtSave);
		}

		public void Clear(bool deleteFileAtSave)
		{
			_list.Clear(deleteFileAtSave);
		}

		public bool Contains(string name)
		{
			return _list.Contains(name);
		}

		public void CopyTo(IDemandLoadObject[] array, int index)
		{
			_list.CopyTo(array, index);			
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public string[] Names
		{
			get
			{
				return _list.Names;
			}

		}

		public string[] FileNames
		{
			get 
			{ 
				return _list.FileNames;
			}
		}

		public string[] FilePaths
		{
			get
			{
				return _list.FilePaths;
			}
		}
		#endregion
		#region Save

		public void SaveObjects()
		{
			_list.SaveObjects();
		}
		#endregion

		#region Load

		public Object Load(string name)
		{
			return _list.Load(name);
		}
		#endregion
		#region Unload

		public void Unload(string name)
		{
			_list.Unload(name);
		}
		#endregion
		#region Target

		public object Target(string name)
		{
			return _list.Target(name);
		}
		#endregion
		#region GetEnumerator

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		#endregion
		#region IndexOf

		public int IndexOf(object item)
		{
			return _list.IndexOf(item);
		}
		#endregion
		#region ChangeXmlEventHandler
		public void ChangeXmlEventHandler(XmlReaderEventHandler handler)
		{
			_list.ChangeXmlEventHandler(handler);
		}
		#endregion
		#region Targets

		public System.Collections.ICollection Targets
		{
			get
			{
				return _list.Targets;
			}
		}
		#endregion
		#endregion
	}
}
