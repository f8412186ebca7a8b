#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.IO;
using QuataTro.Automation;
using QuataTro.Config.ProductDef;

namespace QuataTro.Util
{
	/// <summary>
	/// Contains static helper methods for loading IO libraries and controller libraries and
	/// retrieving controller diagnostic message definitions from them.
	/// </summary>
	public abstract class DiagnosticMsgDefsUtil
	{
		/// <summary>
		/// Loads the IO libraries and a dictionary of LoadedIOModule's is returned.
		/// Each LoadedIOModule object in the returned dictionary will have a non-null Assembly property and
		/// corresponds to a Type containing the ControllerMessageDefs.
		/// </summary>
		/// <param name="device">The device whose Io Modules should be loaded</param>
		/// <returns>A dictionary of LoadedIOModule objects keyed by IOModule Name</returns>
		public static IDictionary LoadM6eIOLibraries(IControllerDevice device)
		{
			// A null device returns null, not an empty dictionary.
			if (device == null)
			{
				return null;
			}

			string filename = string.Empty;
			string LUname = string.Empty;
			string libVersion = string.Empty;
			string LUtype = string.Empty;
			string libDir = string.Empty;
			IDictionary loadedIOModules = new HybridDictionary(); // case-sensitive
			Assembly asm = null;

			try
			{
				foreach (ILanModule lanMod in device.DistributedIO.LanModules)
				{
					libDir = lanMod.LibraryPath;
					// The first four characters of the name form both the key and the DLL name. A
					// shorter name throws ArgumentOutOfRangeException, which the outer handler
					// turns into IOAssemblyLoadError.
					LUname = lanMod.Name.Substring(0,4); //LUS, and LUA1/2
					
					try
					{
						string ioPath;
						int pos;
						ioPath = libDir;
						pos = libDir.LastIndexOf("\\");
						// For example, libDir "D:\io\LUA1\3.0" gives libVersion "3.0" and the file
						// "D:\io\LUA1\3.0\LUA1.dll".
						libVersion = libDir.Substring(pos + 1);
						filename = ioPath + "\\" + LUname + ".dll";

						// load the IO library
						asm = Assembly.LoadFrom(filename);
					}
					catch (FileNotFoundException)
					{
						// try again resetting ioPath to the version directory
						string ioPath;
						int pos;
						ioPath = libDir;
						pos = ioPath.LastIndexOf("\\");
						// Drops the last segment, so "D:\io\LUA1\3.0" becomes "D:\io\LUA1".
						ioPath = ioPath.Remove(pos,ioPath.Length-pos);
						char[] separater = {'\\'};
						string[] subStr = ioPath.Split(separater);
						// If the parent folder name is longer than four characters, the module is
						// skipped and gets no entry in the result.
						if (subStr[subStr.Length-1].Length > 4)
						{
							continue;
						}
                
						string [] versionsDirectories;
						versionsDirectories = Directory.GetDirectories(ioPath);
                
						if (versionsDirectories.Length == 0)
						{
							throw new GEException(ExceptionResources.LibraryVersionNotFound, ioPath);
						}
						// sort the directoryArray and get the last element, in theory the latest version.
						Array.Sort(versionsDirectories);
						string dirname = versionsDirectories[versionsDirectories.GetUpperBound(0)];						
						subStr = dirname.Split(separater);
						libVersion = subStr[subStr.Length-1];
						//
						// check for a valid version-directory. if it's a partial, we'll skip it
						//
						if (libVersion.Length > 10)
						{
							continue;
						}
						filename = dirname + "\\" + LUname + ".dll";
						try
						{
							// load the IO library
							asm = Assembly.LoadFrom(filename);
						}
						catch  (FileNotFoundException)
						{
							throw new GEException(ExceptionResources.LibraryItemNotFound, filename);
						}
					}
					//
					// check to see if this is already loaded
					//
					if (!loadedIOModules.Contains(LUname))
					{
						// look for types with the appropriate custom attributes
						Type [] types = asm.GetTypes();
						foreach (Type type in types)
						{
							object[] attributes = type.GetCustomAttributes(typeof(IModuleTypeAttribute), false);
							foreach (IModuleTypeAttribute attr in attributes)
							{
								if (attr.ModuleType == "LanModule")
								{
									// Both codes must be public static members returning int that
									// can be invoked with no arguments. For example, LUA1 with
									// codes 3 and 7 gives the type "LUA1_3_7".
									int libCompat = (int)type.InvokeMember("LibraryIoCompatCode", BindingFlags.Static|BindingFlags.Public|BindingFlags.InvokeMethod, null, null, new object[]{});
									int libConfigCompat = (int)type.InvokeMember("LibraryConfigCompatCode", BindingFlags.Static|BindingFlags.Public|BindingFlags.InvokeMethod, null, null, new object[]{});
									LUtype = LUname + "_" + libCompat + "_" + libConfigCompat;
									// If one assembly has two LanModule types, the second Add
									// throws on the duplicate key and the import ends as
									// IOAssemblyLoadError.
									loadedIOModules.Add(LUname, new LoadedIOModule(LUname, LUtype, libVersion, asm));
								}
							}
						}
					}
				}
			}
			catch (DirectoryNotFoundException)
			{
				throw new GEException(ExceptionResources.LibraryItemNotFound, libDir);
			}
			catch (GEException)
			{
				// GEExceptions are rethrown unchanged so their specific resource is kept rather
				// than wrapped by the general handler below.
				throw;
			}
			catch (Exception e)
			{
				// Any other failure is reduced to its message, and its type and stack are not
				// kept.
				throw new GEException(ExceptionResources.IOAssemblyLoadError, e.Message);
			}

			return loadedIOModules;
		}

		/// <summary>
		/// Loads the controller library and a dictionary of LoadedIOModule's is returned that has one entry,
		/// whose key is the <paramref name="sControllerName"/> value.
		/// This LoadedIOModule object will have a non-null Assembly property and
		/// corresponds to a Type containing the ControllerMessageDefs.
		/// </summary>
		/// <param name="sControllerDirectory"></param>
		/// <param name="sControllerName"></param>
		/// <param name="sControllerDLLName"></param>
		/// <returns>A dictionary of LoadedIOModule objects keyed by IOModule Name</returns>
		public static IDictionary LoadControllerLibraries(string sControllerDirectory, string sControllerName, string sControllerDLLName)
		{
			// Any null or empty argument returns null.
			if (sControllerDirectory == null || sControllerName == null || sControllerDLLName == null || 
				sControllerDirectory.Equals(string.Empty) || sControllerName.Equals(string.Empty) || sControllerDLLName.Equals(string.Empty))
			{
				return null;
			}

			string filename = string.Empty;
			IDictionary loadedIOModules = new HybridDictionary(); // case-sensitive
			Assembly asm = null;
            
			try
			{
				string ioPath;

				int pos;
				ioPath = sControllerDirectory;
				pos = sControllerDirectory.LastIndexOf("\\");
				string libVersion;
				try
				{
					// If there is no backslash, pos is -1 and the whole directory string becomes
					// the version.
					libVersion = sControllerDirectory.Substring(pos + 1);
					filename = ioPath + "\\" + sControllerDLLName + ".dll";

					// load the IO libraryf
					asm = Assembly.LoadFrom(filename);
				}
				catch (FileNotFoundException)
				{
					// try again resetting ioPath to the version directory
					int pos2;
					// A directory with no backslash makes Remove throw, which ends as
					// IOAssemblyLoadError.
					pos2 = ioPath.LastIndexOf("\\");
					ioPath = ioPath.Remove(pos2,ioPath.Length-pos2);

					string [] versionsDirectories;
					versionsDirectories = Directory.GetDirectories(ioPath);

					if (versionsDirectories.Length == 0)
					{
						throw new GEException(ExceptionResources.LibraryVersionNotFound, ioPath);
					}
					// sort the directoryArray and get the last element, in theory the latest version.
					Array.Sort(versionsDirectories);
					string dirname = versionsDirectories[versionsDirectories.GetUpperBound(0)];						
					libVersion = dirname;
					//
					// check for a valid version-directory. if it's a partial, it is rejected
					//
					char [] separater2 = {'\\'};
					string [] libVersionSubStrings = libVersion.Split(separater2);
					libVersion = libVersionSubStrings[libVersionSubStrings.Length-1];
					// Unlike the IO loader, an over-long version folder here throws instead of
					// being skipped.
					if (libVersion.Length > 10)
					{
						throw new GEException(ExceptionResources.InvalidLibraryDirectory, versionsDirectories);
					}

					filename = dirname + "\\" + sControllerDLLName + ".dll";
						
					try
					{
						// load the IO library
						asm = Assembly.LoadFrom(filename);
					}
					catch  (FileNotFoundException)
					{
						throw new GEException(ExceptionResources.LibraryItemNotFound, filename);
					}
				}

				// look for types with the appropriate custom attributes
				Type [] types = asm.GetTypes();
				foreach (Type type in types)
				{					
					// The match is on the exact type name, and only the first match is added. With
					// no match, an empty dictionary is returned, not null.
					if (type.Name == "CommonDiagnostics")
					{
						loadedIOModules.Add(sControllerName, new LoadedIOModule(sControllerName, "CommonDiagnostics", libVersion, asm));	
						break;
					}
				}
			}
			catch (DirectoryNotFoundException)
			{
				throw new GEException(ExceptionResources.LibraryItemNotFound, InstallInfo.DistributedIODirectory);
			}
			catch (GEException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new GEException(ExceptionResources.IOAssemblyLoadError, e.Message);
			}

			return loadedIOModules;
		}
	}
}
#pragma warning restore 1591
