/*
 * Holds where one XML-backed file lives: a file name, an optional directory, and an optional
 * system component whose working directory is the base path. FilePath() builds the full path from
 * these, and the DirName setter moves an existing file when the directory changes. The import and
 * export methods read and write these values as XML attributes. On export, known root directories
 * are swapped for tokens such as "<InstallRoot>"; on import, those tokens are turned back into
 * real paths.
 */
using System;
using System.IO;

using QuataTro.Automation;
using QuataTro.InternalInterfaces;

namespace QuataTro.Util
{
	public class XmlFileInfo
		: IXmlFileInfo, IXmlSerialize, IXmlSerializable
	{
		#region Crap space

		#region Constructors

		/// <summary>
		/// Copy leaves m_ExportDirName out, so a copy always starts with ExportDirName true.
		/// </summary>
		public XmlFileInfo(IXmlFileInfo info)
		{
			Copy(info);
		}

		public XmlFileInfo()
		{
		}

		public XmlFileInfo(ISystemComponent systemComponent)
		{
			m_SystemComponent = systemComponent;
		}

		/// <summary>
		/// The directory is stored as given; a null directory makes the DirName getter fall back to
		/// the component's working directory.
		/// </summary>
		public XmlFileInfo(
			string fileName, 
			string dirName, 
			ISystemComponent systemComponent, 
			bool isImportOnly) : this(systemComponent)
		{
			m_FileName = fileName;
			m_DirName = dirName;
			m_IsImportOnly = isImportOnly;
		}
		#endregion
		#endregion

		#region Fields

		public const string XmlElementName = "FileInfo";
		private string m_FileName;
		private string m_DirName;
		private bool m_IsCheckedOut;
		private bool m_IsImportOnly;
		private ISystemComponent m_SystemComponent;
		/// <summary>
		/// Import sets this to false when the source has no "Dir" attribute, so re-exporting also
		/// leaves "Dir" out.
		/// </summary>
		private bool m_ExportDirName = true;

		#endregion

		#region IXmlFileInfo:

		public void Copy(IXmlFileInfo info)
		{
			m_FileName		= info.FileName;
			m_DirName		= info.DirName;
			m_SystemComponent = info.SystemComponent;
			m_IsCheckedOut	= info.IsCheckedOut;
			m_IsImportOnly	= info.IsImportOnly;
		}

		
		#region FileName & DirName

		public string FileName
		{
			get { return m_FileName; }
			set { m_FileName = value; }
		}

		public string DirName
		{
			get 
			{ 
				// Only the getter uses this fallback; FilePath() reads m_DirName directly.
				if(m_DirName == null && this.SystemComponent != null)
				{
					return SystemComponent.WorkingDirectory;
				}
				return m_DirName; 
			}
			set 
			{ 
				// For import-only files the value is only stored and no file is ever moved.
				if(IsImportOnly)
				{
					m_DirName = value;
					return;
				}

				// If the current directory has a system file in it, we need to move the file to the new directory.
				string oldPath = FilePath();
				// The old path is taken before assigning, so that FilePath() before and after
				// gives the move's source and target.
				m_DirName = value;
				if (oldPath != null && File.Exists(oldPath))
				{
					// The new directory is combined with the working directory; Path.Combine keeps
					// a rooted value as it is.
					if (!Directory.Exists(Path.Combine(m_SystemComponent.WorkingDirectory, value)))
					{
						Directory.CreateDirectory(Path.Combine(m_SystemComponent.WorkingDirectory, value));
					}
					string newPath = FilePath();
					File.Move(oldPath, newPath);
				}
				
			}
		}

		/// <summary>
		/// Example: working directory "C:\sys", DirName "lib" and FileName "a.xml" give
		/// "C:\sys\lib\a.xml"; a DirName of "." gives "C:\sys\a.xml".
		/// </summary>
		public string FilePath()
		{
			string fullName;
			
			if(m_SystemComponent == null ||
				m_SystemComponent.WorkingDirectory == null ||
				m_SystemComponent.WorkingDirectory.Length == 0)
			{
				fullName = "";
			}
			else
			{
				fullName = m_SystemComponent.WorkingDirectory;
			}

			if(m_DirName != null && m_DirName.Length > 0 && m_DirName != ".")
			{
				fullName = Path.Combine(fullName, m_DirName);
			}

			// With no base and no directory there is no path, so null is returned instead of a
			// bare file name.
			if(fullName.Length == 0)
			{
				return null;
			}
			if(FileName == null || FileName.Length == 0)
			{
				return null;
			}
			return Path.Combine(fullName, FileName);
		}

		public ISystemComponent SystemComponent
		{
			get { return m_SystemComponent; }
			set
			{ 
				m_SystemComponent =  value;
			}
		}

		public bool ExportDirName
		{
			get { return m_ExportDirName; }
			set { m_ExportDirName = value; }
		}

		/// <summary>
		/// A null path means the file was never given a location, so there is nothing to delete.
		/// </summary>
		public virtual void DeleteFile()
		{
			//test if it is a new object - that is, the file hasn't been saved yet.
			string path = FilePath();
			if(path == null) 
			{ 
				return; 
			}

			//only try delete the file if it already exists, otherwise we don't
			//have to do anything.
			if(!File.Exists(path))
			{
				return;
			}
			File.Delete(path);
		}
		#endregion
		#region CheckOut / CheckIn

		
		public bool IsCheckedOut
		{
			get { return m_IsCheckedOut; }
		}
		/// <summary>
		/// Only sets the flag; it returns true in every case.
		/// </summary>
		public bool CheckOut()
		{
			m_IsCheckedOut = true;
			return true;
		}
		public void CheckIn()
		{
			m_IsCheckedOut = false;
		}
		#endregion
		#region ImportOnly

		public bool IsImportOnly
		{
			get { return m_IsImportOnly; }
		}
		#endregion
		#endregion
		#region IXmlSerialize

		#region Import/Export
		public virtual void ImportXmlAttributes(IXmlTextReaderEx reader)
		{
			FileName = reader.AttrToString("File");

			// If the attribute is missing, the flag is reset to false. It is read before "Dir" so
			// that the DirName setter below can tell whether to move a file.
			if(reader.HasAttribute("ImportOnly"))
			{
				m_IsImportOnly = reader.AttrToBoolean();
			}
			else
			{
				m_IsImportOnly = false;
			}

			//The "Dir" element is not required.  It can be an empty string.
			if(reader.HasAttribute("Dir"))
			{
				string dir = reader.AttrToString();
				// When both version values are present, the pre-upgrade version text in the path
				// is replaced by the upgrade version.
				if(dir.StartsWith("<InstallRoot>"))
				{
					// Normalize the install directory
					if (ToolboxGlobal.Values.Contains("UpgradeVersion") && Global.Values.Contains("PreUpgradeVersion"))
					{
						dir = dir.Replace(ToolboxGlobal.Values.GetValue("PreUpgradeVersion") as string,
							ToolboxGlobal.Values.GetValue("UpgradeVersion") as string);
					}

					string root = InstallInfo.RootInstallDirectory;
					// Skips the 13 characters of "<InstallRoot>", then removes leading separators
					// so Path.Combine appends the rest instead of treating it as rooted.
					string tail= dir.Substring(13);
					tail = tail.TrimStart(new char[]{Path.DirectorySeparatorChar});
					dir = Path.Combine(root, tail);
				}
				else if(dir.StartsWith("<SystemRoot>"))
				{
					string root = ToolboxGlobal.Values.GetValue("SystemWorkingDirectory") as string;
					string tail= dir.Substring(12);
					tail = tail.TrimStart(new char[]{Path.DirectorySeparatorChar});
					dir = Path.Combine(root, tail);
				}
				else if(dir.StartsWith("<CssRoot>"))
				{
					// Normalize the install directory
					if (ToolboxGlobal.Values.Contains("UpgradeVersion") && Global.Values.Contains("PreUpgradeVersion"))
					{
						dir = dir.Replace(ToolboxGlobal.Values.GetValue("PreUpgradeVersion") as string,
							ToolboxGlobal.Values.GetValue("UpgradeVersion") as string);
					}
					string root = InstallInfo.ControlSystemSolutionsDirectory;
					string tail= dir.Substring(9);
					tail = tail.TrimStart(new char[]{Path.DirectorySeparatorChar});
					dir = Path.Combine(root, tail);
				}

				// This goes through the setter, so a file that already exists at the old path may
				// be moved.
				DirName = dir;
			}
			else
			{
				m_ExportDirName = false;
			}
		}

		public virtual bool ImportXmlElement(IXmlTextReaderEx reader)
		{
			//no derived xml sub elements yet.
			return false;
		}

		public virtual void ExportXmlAttributes(IXmlTextWriterEx writer)
		{
			writer.WriteAttr("File"		, FileName);

			if(m_ExportDirName)
			{
				string dir = DirName;

				string root = InstallInfo.RootInstallDirectory;
				string csDir = ToolboxGlobal.Values.GetValue("SystemWorkingDirectory") as string;
				string cssRoot = InstallInfo.ControlSystemSolutionsDirectory;

				// A match needs the prefix to end on a path boundary. With root "C:\Prog",
				// "C:\Prog\lib" becomes "<InstallRoot>\lib", but "C:\Program" does not match. The
				// install root is checked first, then the system directory, then the solutions
				// directory.
				if(root != null && root.Length > 0 && 0 == string.Compare(dir, 0, root, 0, root.Length, true) &&
					(dir.Length == root.Length || dir[root.Length] == Path.DirectorySeparatorChar || root[root.Length - 1] == Path.DirectorySeparatorChar))
				{
					//Substitute "<InstallRoot>" for the current 
					//installation directory path.
					dir = "<InstallRoot>" + dir.Substring(root.Length);
				}
				else if(
					csDir != null && 
					csDir.Length > 0 && 
					0 == string.Compare(dir, 0, csDir, 0, csDir.Length, true) &&
					(dir.Length == csDir.Length || dir[csDir.Length] == Path.DirectorySeparatorChar || csDir[csDir.Length - 1] == Path.DirectorySeparatorChar))
				{
					//Substitute "<SystemRoot>" for the current 
					//system directory path.
					dir = "<SystemRoot>" + dir.Substring(csDir.Length);
				}
				else if(
					cssRoot != null &&
					cssRoot.Length > 0 && 
					0 == string.Compare(dir, 0, cssRoot, 0, cssRoot.Length, true) &&
					(dir.Length == cssRoot.Length || dir[cssRoot.Length] == Path.DirectorySeparatorChar || cssRoot[cssRoot.Length - 1] == Path.DirectorySeparatorChar))
				{
					//Substitute "<CssRoot>" for the current 
					//solutions directory path.
					dir = "<CssRoot>" + dir.Substring(cssRoot.Length);
				}

				writer.WriteAttr("Dir", dir);
			}

			// "ImportOnly" is written only when true, because import treats a missing attribute as
			// false.
			if(IsImportOnly)
			{
				writer.WriteAttr("ImportOnly", IsImportOnly);
			}
		}

		public virtual void ExportXmlElements(IXmlTextWriterEx writer)
		{
		}
		#endregion
		#endregion
	}
}
