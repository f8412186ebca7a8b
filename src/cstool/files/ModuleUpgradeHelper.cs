/*
 * Works out which IO modules in a configuration can move to a newer installed library revision.
 * The public constructor drives a fixed order: GetInstalledRevisionDetail scans the install
 * directory for the device type and records, for each four-character module folder, every
 * compatibility code of the form NAME_io_config together with the version folder it came from;
 * GetUsedModuleRevisionDetail builds the same kind of code for each module in use;
 * CreateUpgradableModuleRevisionDetail compares the two, so it must run after both. The
 * constructor then turns each used module with complete data and at least one newer code into an
 * UpgradableItemConfig in UpgradableItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuataTro.Automation;
using QuataTro.Config.ProductDef;
using QuataTro.Config.ProductDef.Media;
using QuataTro.Config.ProductDef.IODev;
using QuataTro.Util;

namespace QuataTro.Util
{
    public class ModuleUpgradeHelper
    {
        /// <summary>
        /// Keyed by four-character module folder name; lists the compatibility codes found
        /// installed, holding each code at most once.
        /// </summary>
        private Dictionary<string, List<string>> m_InstalledModule_CompatCodeMap;
        /// <summary>
        /// Same key as above; maps each installed code to the version of the folder it was taken
        /// from, and always holds exactly the codes in the matching list.
        /// </summary>
        private Dictionary<string, Dictionary<string, Version>> m_InstalledModule_CompatCode_RevisionMap;
        private Dictionary<string, string> m_UsedModule_DisplayNameMap;
        private Dictionary<string, string> m_UsedModule_GroupNameMap;
        /// <summary>
        /// Keyed by full used module name; the value is the first four characters of the name, the
        /// io code and the config code joined by underscores.
        /// </summary>
        private Dictionary<string, string> m_UsedModule_CompatCodeMap;
        private Dictionary<string, Version> m_UsedModule_VersionMap;
        /// <summary>
        /// Filled only for used modules that have at least one installed code with a higher io or
        /// config number than their own.
        /// </summary>
        private Dictionary<string, List<string>> m_UsedModule_NewCompatCodeMap;
        private Dictionary<string, Dictionary<string, Version>> m_UsedModule_NewCompatCode_RevisionMap;
        private List<UpgradableItemConfig> m_UpgradableItems;

        public List<UpgradableItemConfig> UpgradableItems
        {
            get { return m_UpgradableItems; }
        }

        
        /// <summary>
        /// A null or empty lanModules skips the directory scan entirely and leaves UpgradableItems
        /// empty.
        /// </summary>
        public ModuleUpgradeHelper(IList lanModules, ComponentType deviceType) : this()
        {
            UpgradableItemConfig UpgradableItem = null;
            string moduleName = null;
            string displayName = null;
            string groupName = null;
            string compatCode = null;
            Version libVer = null;
            List<Version> wildCardCompatCode = null;
            List<string> newCompatCode = null;
            Dictionary<string, Version> newCompatCode_Revision = null;

            if ((null != lanModules) && (lanModules.Count > 0))
            {
                // Installed data must be gathered before the comparison step, which reads both the
                // installed and the used maps.
                GetInstalledRevisionDetail(deviceType);
                GetUsedModuleRevisionDetail(lanModules);
                
                CreateUpgradableModuleRevisionDetail();

                // The compatCode lookup below always succeeds because the loop keys come from this
                // same map.
                foreach (KeyValuePair<string, string> pair in m_UsedModule_CompatCodeMap)
                {
                    displayName = null;
                    groupName = null;
                    compatCode = null;
                    libVer = null;
                    newCompatCode = null;
                    wildCardCompatCode = null;
                    newCompatCode_Revision = null;
                    moduleName = pair.Key;
                    if (m_UsedModule_DisplayNameMap.ContainsKey(moduleName))
                    {
                        displayName = m_UsedModule_DisplayNameMap[moduleName];
                    }
                    if (m_UsedModule_GroupNameMap.ContainsKey(moduleName))
                    {
                        groupName = m_UsedModule_GroupNameMap[moduleName];
                    }
                    if (m_UsedModule_CompatCodeMap.ContainsKey(moduleName))
                    {
                        compatCode = m_UsedModule_CompatCodeMap[pair.Key];
                    }
                    if (m_UsedModule_NewCompatCodeMap.ContainsKey(moduleName))
                    {
                        newCompatCode = m_UsedModule_NewCompatCodeMap[pair.Key];
                    }
                    if (m_UsedModule_NewCompatCode_RevisionMap.ContainsKey(moduleName))
                    {
                        newCompatCode_Revision = m_UsedModule_NewCompatCode_RevisionMap[pair.Key];
                    }
                    if (m_UsedModule_VersionMap.ContainsKey(moduleName))
                    {
                        libVer = m_UsedModule_VersionMap[moduleName];
                    }
                    // Modules missing any required piece are skipped without error; displayName
                    // may be null. Modules with nothing newer have no entry in the new-code maps
                    // and are dropped here. wildCardCompatCode is always passed as null.
                    if (null != moduleName && null != groupName && null != libVer && null != compatCode && null != newCompatCode && null != newCompatCode_Revision)
                    {
                        UpgradableItem = new UpgradableItemConfig(moduleName, displayName, groupName, compatCode, libVer, newCompatCode,
                            wildCardCompatCode, newCompatCode_Revision, UpgradableItemType.IOModule);
                        m_UpgradableItems.Add(UpgradableItem);
                    }
                }
            }
        }

        /// <summary>
        /// Allocates every map and the result list so later lookups and additions never meet a null
        /// collection; the public constructor chains to this one.
        /// </summary>
        private ModuleUpgradeHelper()
        {
            m_UpgradableItems = new List<UpgradableItemConfig>();
            m_InstalledModule_CompatCodeMap = new Dictionary<string, List<string>>();
            m_InstalledModule_CompatCode_RevisionMap = new Dictionary<string, Dictionary<string, Version>>();
            m_UsedModule_DisplayNameMap = new Dictionary<string, string>();
            m_UsedModule_GroupNameMap = new Dictionary<string, string>();
            m_UsedModule_CompatCodeMap = new Dictionary<string, string>();
            m_UsedModule_VersionMap = new Dictionary<string, Version>();
            m_UsedModule_NewCompatCodeMap = new Dictionary<string, List<string>>();
            m_UsedModule_NewCompatCode_RevisionMap = new Dictionary<string, Dictionary<string, Version>>();
        }


        private void GetUsedModuleRevisionDetail(IList moduleList)
        {
            string usedModuleCompatCode = null;

            // Each element is cast to ILanModule by foreach and null entries are skipped; names
            // must be unique and at least four characters long, since Add throws on a duplicate
            // key and Substring on a shorter name.
            foreach (ILanModule module in moduleList)
            {
                if (null != module)
                {
                    // Example: a module named "M001X" with io code 2 and config code 5 gives
                    // "M001_2_5".
                    usedModuleCompatCode = module.Name.Substring(0, 4) + "_" + module.IoCompatCode + "_" + module.ConfigCompatCode;
                    m_UsedModule_CompatCodeMap.Add(module.Name, usedModuleCompatCode);
                    m_UsedModule_VersionMap.Add(module.Name, new Version(module.LibraryVersion));
                    m_UsedModule_DisplayNameMap.Add(module.Name, module.DisplayName);
                    m_UsedModule_GroupNameMap.Add(module.Name, module.GroupName);
                }
            }
        }

        private void CreateUpgradableModuleRevisionDetail()
        {
            List<string> NewCompatCodeList = null;
            List<string> compatCodeList = null;
            Dictionary<string, Version> compatCode_Revision = null;
            Dictionary<string, Version> newCompatCode_Revision = null;
            
            char[] delimiter;
            bool isValid = false;

            foreach (KeyValuePair<string, string> pair in m_UsedModule_CompatCodeMap)
            {
                delimiter = new char[1] { '_' };
                isValid = false;
                // Splitting "M001_2_5" on '_' gives "M001", "2" and "5"; codes need at least three
                // parts because data[1] and data[2] are indexed directly.
                string[] data = pair.Value.Split(delimiter);
                if (null != data && null != data[1] && null != data[2])
                {
                    string moduleIoCompatCode = data[1];
                    int usedIoCompatCode = 0;
                    // A non-numeric io or config part makes this used module skip the comparison
                    // silently.
                    isValid = Int32.TryParse(moduleIoCompatCode, out usedIoCompatCode);
                    if (isValid)
                    {
                        string moduleConfigCompatCode = data[2];
                        int usedConfigCompatCode = 0;
                        isValid = Int32.TryParse(moduleConfigCompatCode, out usedConfigCompatCode);
                        if (isValid)
                        {
                            // Installed data is keyed by module folder name, so the first four
                            // characters of the used module name must match a folder.
                            if (m_InstalledModule_CompatCodeMap.ContainsKey(pair.Key.Substring(0, 4)))
                            {
                                NewCompatCodeList = new List<string>();
                                newCompatCode_Revision = new Dictionary<string, Version>();
                                compatCodeList = m_InstalledModule_CompatCodeMap[pair.Key.Substring(0, 4)];
                                foreach (string installedCompatCode in compatCodeList)
                                {
                                    data = installedCompatCode.Split(delimiter);
                                    if (null != data && null != data[1] && null != data[2])
                                    {
                                        string installedIoCompatCode = data[1];
                                        int usedInstalledIoCompatCode = 0;
                                        isValid = Int32.TryParse(installedIoCompatCode, out usedInstalledIoCompatCode);
                                        if (isValid)
                                        {
                                            string installedConfigCompatCode = data[2];
                                            int usedInstalledConfigCompatCode = 0;
                                            isValid = Int32.TryParse(installedConfigCompatCode, out usedInstalledConfigCompatCode);
                                            if (isValid)
                                            {
                                                // Either number being higher is enough. Example:
                                                // used "M001_2_5" against installed "M001_3_1" (io 3
                                                // > 2) and "M001_1_7" (config 7 > 5) keeps both,
                                                // while "M001_2_5" itself is left out.
                                                if ((usedInstalledIoCompatCode > usedIoCompatCode) ||
                                                    (usedInstalledConfigCompatCode > usedConfigCompatCode))
                                                {
                                                    NewCompatCodeList.Add(installedCompatCode);
                                                    // The revision lookup finds every listed code
                                                    // because GetInstalledRevisionDetail adds each code
                                                    // to the list and the revision map together.
                                                    if (m_InstalledModule_CompatCode_RevisionMap.ContainsKey(pair.Key.Substring(0, 4)))
                                                    {
                                                        compatCode_Revision = m_InstalledModule_CompatCode_RevisionMap[pair.Key.Substring(0, 4)];
                                                        newCompatCode_Revision.Add(installedCompatCode, compatCode_Revision[installedCompatCode]);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Empty results are not stored, so the constructor later treats
                                // the module as having nothing to upgrade.
                                if ((null != NewCompatCodeList) && NewCompatCodeList.Count > 0)
                                {
                                    m_UsedModule_NewCompatCodeMap.Add(pair.Key, NewCompatCodeList);
                                }
                                if ((null != newCompatCode_Revision) && newCompatCode_Revision.Count > 0)
                                {
                                    m_UsedModule_NewCompatCode_RevisionMap.Add(pair.Key, newCompatCode_Revision);
                                }
                            }
                        }
                    }
                }
            }
        }
        // We are going to get all the IO Model data individually.
        private void GetInstalledRevisionDetail(ComponentType deviceType)
        {
            Assembly asm = null;

            List<string> compatCodeList = null;
            Dictionary<string, Version> compatCode_Revision = null;
            Type[] typeArr = null;
            string[] dirList = null;
            string[] moduleDirList = null;
            string newDllFilePath = null;
            string moduleName = null;
            Version versionInFileName = null;
            Version versionFromDll = null;
            string newCompatCode = null;
            int ioCompatCodeFromDll = 0;
            int configCompatCodeFromDll = 0;
            try
            {
                // Safety IO modules and ordinary IO modules are installed under separate
                // directories.
                if (deviceType == ComponentType.SafetyIOModel)
                {
                    dirList = Directory.GetDirectories(InstallInfo.DistributedSafetyIODirectory);
                }
                else
                {
                    dirList = Directory.GetDirectories(InstallInfo.DistributedIODirectory);
                }
                // With no module folders the installed maps stay empty, so no used module can gain
                // an upgrade.
                if ((null == dirList) || (dirList.Length == 0))
                {
                    return;
                }

                char[] delimiter;
                string[] data;
                foreach (string modulePath in dirList)
                {
                    delimiter = new char[1] { '\\' };
                    data = modulePath.Split(delimiter);
                    // Only folders whose own name has at most four characters are treated as
                    // module folders; moduleName is the last four characters of the path.
                    if (data[data.Length - 1].Length <= 4)
                    {
                        moduleName = modulePath.Substring(modulePath.Length - 4, 4);
                        moduleDirList = Directory.GetDirectories(modulePath);
                        compatCodeList = new List<string>();
                        compatCode_Revision = new Dictionary<string, Version>();
                        foreach (string subDir in moduleDirList)
                        {
                            data = subDir.Split(delimiter);
                            // Sub-folders not named as a valid version are ignored; the library is
                            // expected at subDir\moduleName.dll.
                            if (Version.IsValidVersionText(data[data.Length - 1]))
                            {
                                newDllFilePath = subDir + "\\" + moduleName + ".dll";
                                // The last ten characters of the sub-folder path are parsed, so
                                // version folder names are expected to be exactly ten characters
                                // long.
                                versionInFileName = new Version(subDir.Substring(subDir.Length - 10, 10));
                                try
                                {
                                    asm = Assembly.LoadFrom(newDllFilePath);
                                }
                                catch (FileNotFoundException)
                                {
                                    // If the file is not found for this version, an earlier version may have been installed instead.
                                    if (moduleDirList.Length > 1)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        // With only one version folder a missing DLL is rethrown,
                                        // and the IOException handler below reports it as
                                        // LibraryItemNotFound.
                                        throw;
                                    }
                                }
                                typeArr = asm.GetTypes();
                                foreach (Type type in typeArr)
                                {
                                    object[] attribs = type.GetCustomAttributes(typeof(IModuleTypeAttribute), false);
                                    foreach (IModuleTypeAttribute IMTA in attribs)
                                    {
                                        // Only types marked with an IModuleTypeAttribute whose
                                        // ModuleType is "LanModule" are read; their public static
                                        // LibraryIoCompatCode, LibraryConfigCompatCode and
                                        // MinToolRev methods are invoked by reflection and must
                                        // return an int, an int and a version string.
                                        if (IMTA.ModuleType == "LanModule")
                                        {
                                            ioCompatCodeFromDll = (int)type.InvokeMember("LibraryIoCompatCode",
                                                BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod,
                                                null, null, new Object[] { });

                                            configCompatCodeFromDll = (int)type.InvokeMember("LibraryConfigCompatCode",
                                                    BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod,
                                                    null, null, new Object[] { });

                                            versionFromDll = new Version((string)type.InvokeMember("MinToolRev",
                                                    BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod,
                                                    null, null, new Object[] { }));

                                            // The code has the same NAME_io_config form built for
                                            // used modules, so the two can be split and compared
                                            // alike.
                                            newCompatCode = moduleName + "_" + ioCompatCodeFromDll + "_" + configCompatCodeFromDll;
                                            // The tool's own version comes from
                                            // AutomationInterfaces.dll; revisions whose MinToolRev
                                            // is newer than that are left out.
                                            Version configToolVer = new Version(XmlDocWriterEx.ConfigToolVersion);
                                            if ((null != configToolVer) && (configToolVer >= versionFromDll))
                                            {
                                                // When one code appears in several version folders,
                                                // the highest folder version wins. Example:
                                                // "M001_3_1" first seen in a lower folder and then
                                                // in a higher one is replaced by the higher; a
                                                // later, lower folder with the same code is ignored.
                                                if (compatCode_Revision.ContainsKey(newCompatCode) && (versionInFileName > compatCode_Revision[newCompatCode]))
                                                {
                                                    compatCodeList.Remove(newCompatCode);
                                                    compatCode_Revision.Remove(newCompatCode);
                                                }
                                                if (!compatCode_Revision.ContainsKey(newCompatCode))
                                                {
                                                    compatCodeList.Add(newCompatCode);
                                                    compatCode_Revision.Add(newCompatCode, versionInFileName);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Each module folder is recorded even when none of its revisions
                        // qualified, giving an empty list and map.
                        m_InstalledModule_CompatCodeMap.Add(moduleName, compatCodeList);
                        m_InstalledModule_CompatCode_RevisionMap.Add(moduleName, compatCode_Revision);
                    }
                }
            }
            catch (IOException)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // a missing folder or DLL surfaces as LibraryItemNotFound naming the directory
                // that was scanned.
                throw new GEException(ExceptionResources.LibraryItemNotFound, (deviceType == ComponentType.SafetyIOModel) ? InstallInfo.DistributedSafetyIODirectory : InstallInfo.DistributedIODirectory);                        
            }
            catch (Exception e)
            {
                // Any other failure, such as a reflection error or a returned value of the wrong
                // type, is wrapped as ProblemLoadingDLL with the scanned directory and the
                // original message.
                throw new GEException(ExceptionResources.ProblemLoadingDLL, new Object[] { (deviceType == ComponentType.SafetyIOModel) ? InstallInfo.DistributedSafetyIODirectory : InstallInfo.DistributedIODirectory, e.Message });
            }
        }
    }
}
