/*
 * Measures how much data an automatic reconfiguration download of a device's distributed I/O would
 * involve, and reports it as a tree of result nodes. CreateNodeObjectsForAutoConfigFiles unpacks
 * the device's Manifest.dar and IO.dar into temporary directories. It then reads pack and host
 * pairs from the master manifest, gathers module, host and processor-file data from the device's
 * LAN modules, builds group, module, channel and processor detail nodes with file sizes, and
 * records the master manifest sizes before deleting both directories. BuildConfigNodesForGLTree
 * turns those detail nodes into result nodes with kilobyte sizes and a total in which each file is
 * counted once. IsDeviceBuildRequired compares the module-to-host maps gathered from the manifest
 * and from the device, so it only gives a meaningful answer after
 * CreateNodeObjectsForAutoConfigFiles has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using QuataTro.Automation;

namespace QuataTro.Util.Compare
{
    /// <summary>
    /// All intermediate results live in instance state: the two temporary extraction paths, the
    /// group-to-module map, the two module-to-host maps and the master manifest sizes. The
    /// collections are created in the private constructor and are only added to, never cleared.
    /// </summary>
    public class AutoReconfigConfigSizeInfo
    {
        /// <summary>
        /// Supplies the working directory that holds Output\Manifest.dar and Output\IO.dar, and the
        /// distributed I/O LAN modules walked by PrepareGroupAndModuleDetailMap.
        /// </summary>
        private IControllerDevice m_Device;
        /// <summary>
        /// Filled by CreateGroupNodes with one entry per key of m_GroupName_ModuleDetail_Map, and
        /// exposed through GroupNodes.
        /// </summary>
        private List<GroupDetailNode> m_GroupNodes;
        /// <summary>
        /// Maps a group name to the modules of that group, in the order the device lists its LAN
        /// modules. PrepareGroupAndModuleDetailMap fills it and CreateGroupNodes consumes it.
        /// </summary>
        private Dictionary<string, IList<ConfigModuleDetail>> m_GroupName_ModuleDetail_Map;
        /// <summary>
        /// Maps a master manifest file name to its length in bytes. GetMastermanifestFileSize fills
        /// it from the extracted manifest directory, and BuildConfigNodesForGLTree adds every entry
        /// to the total without checking for repeats.
        /// </summary>
        private Dictionary<string, long>m_MasterManifestFile_Size_Map;
        /// <summary>
        /// The key is the first four characters of a pack manifest's Module attribute, a dash and
        /// its HostAddress. The value lists the PACK names from the master manifest whose pack
        /// manifest produced that key. IsDeviceBuildRequired compares this map with
        /// m_ModuleNameAndHostNameMapFromDistIO.
        /// </summary>
        private Dictionary<string, List<string>> m_ModuleNameAndHostNameMapFromManifest;
        /// <summary>
        /// Maps a LAN module name to the host names of its I/O packs, for modules reporting
        /// ModuleSupportsAutoConfig only. The list is stored by reference when the first pack is
        /// seen, so hosts added for later packs of the same module also appear in it.
        /// </summary>
        private Dictionary<string, List<string>> m_ModuleNameAndHostNameMapFromDistIO;
        private StringCollection m_HostNamesInMasterManifest;
        /// <summary>
        /// Holds the upper-cased first four characters of the names of modules without
        /// auto-configuration support, with no duplicates. BuildConfigNodesForGLTree checks module
        /// names against it in the same form.
        /// </summary>
        private StringCollection m_ModulesNotSupportingAutoReconfig;
        /// <summary>
        /// These temporary directories exist only while CreateNodeObjectsForAutoConfigFiles runs.
        /// That is why every file scan happens inside that call, and only names and sizes survive
        /// in the nodes afterwards.
        /// </summary>
        private string m_TempManifestDarPath;
        private string m_TempIODarPath;
        /// <summary>
        /// Native routine applied to the master manifest with inflate set to true and a block size
        /// of 8192. ExtractPackAndHostNameFromMasterManifest treats a zero return as success.
        /// </summary>
        [DllImport("GEUtilsW32.dll", EntryPoint = "UCLProcessFile")]
        private static extern int UCLProcessFile(string srcFile, string destFile, bool inflate, int blockSize);
       
        #region Constructors

        /// <summary>
        /// Creates every collection so later methods can add to them without null checks. The
        /// device stays null until the public constructor sets it.
        /// </summary>
        private AutoReconfigConfigSizeInfo()
        {
            m_GroupNodes = new List<GroupDetailNode>();
            m_GroupName_ModuleDetail_Map = new Dictionary<string, IList<ConfigModuleDetail>>();
            m_MasterManifestFile_Size_Map = new Dictionary<string, long>();
            m_HostNamesInMasterManifest = new StringCollection();
            m_ModuleNameAndHostNameMapFromManifest = new Dictionary<string, List<string>>();
            m_ModuleNameAndHostNameMapFromDistIO = new Dictionary<string, List<string>>();
            m_ModulesNotSupportingAutoReconfig = new StringCollection();
        }

        /// <summary>
        /// Chains to the private constructor first, so the collections exist before the device is
        /// stored. A null device is accepted here, but ExtractManifestDar then throws
        /// NullReferenceException when it reads WorkingDirectory.
        /// </summary>
        public AutoReconfigConfigSizeInfo(IControllerDevice device)
            : this()
        {
            m_Device = device;
        }

        #endregion
       
        #region Properties

        /// <summary>
        /// Returns true when the module-to-host data from the manifest archive and from the device
        /// disagree. If exactly one map is empty the result is true; if both are empty it is false.
        /// With more manifest modules than device modules the result is true. Otherwise each device
        /// module is pushed on st_modulename. It is popped only when a manifest key equal to it
        /// (case-sensitive) has a host list of the same length in which every host matches,
        /// ignoring case and surrounding spaces. Any module left on the stack gives true.
        /// </summary>
        public bool IsDeviceBuildRequired
        {
            get
            {
                bool isBuild = false;
                int distCount = m_ModuleNameAndHostNameMapFromDistIO.Count;
                int manifestCount = m_ModuleNameAndHostNameMapFromManifest.Count;
                Stack<string> st_modulename = new Stack<string>();
                
                if (distCount != 0 && manifestCount == 0)
                {
                    isBuild = true;
                    return isBuild;
                }
                else if (distCount == 0 && manifestCount != 0)
                {
                    isBuild = true;
                    return isBuild;
                }
                else if (distCount == 0 && manifestCount == 0)
                {
                    return false;
                }

                // Example: device {M1: [h1, h2]} and manifest {M1: [" H2", h1]} have equal counts,
                // and both hosts match after ToUpper and Trim. st_hosts ends empty, M1 is popped
                // and the result is false. A manifest key spelled m1 would leave M1 on the stack
                // and return true.
                if (distCount == manifestCount || distCount > manifestCount)
                {
                    foreach (KeyValuePair<string, List<string>> moduleHostPair_distio in m_ModuleNameAndHostNameMapFromDistIO)
                    {
                        st_modulename.Push(moduleHostPair_distio.Key);
                        foreach (KeyValuePair<string, List<string>> moduleHostPair_manifest in m_ModuleNameAndHostNameMapFromManifest)
                        {
                            if (moduleHostPair_distio.Key.Equals(moduleHostPair_manifest.Key))
                            {
                                List<string> hosts_distio = moduleHostPair_distio.Value;
                                List<string> hosts_manifest = moduleHostPair_manifest.Value;
                                Stack<string> st_hosts = new Stack<string>();
                                bool isCountDiff = false;

                                int dCount = hosts_distio.Count;
                                int mCount = hosts_manifest.Count;

                                if (dCount != 0 && mCount == 0)
                                {
                                    isCountDiff = true;
                                }
                                else if (dCount == 0 && mCount != 0)
                                {
                                    isCountDiff = true;
                                }
                                else if (dCount == 0 && mCount == 0)
                                {
                                    return false;
                                }

                                if (isCountDiff)
                                {
                                    isBuild = true;
                                    return isBuild;
                                }
                                
                                if (dCount == mCount)
                                {
                                    // Each device host is pushed and then popped as soon as any
                                    // manifest host matches it, so only unmatched hosts stay on
                                    // st_hosts. Repeats are not counted: device [a, a] against
                                    // manifest [a, b] leaves nothing on the stack.
                                    foreach (string host_io in hosts_distio)
                                    {
                                        st_hosts.Push(host_io);
                                        foreach(string host_man in hosts_manifest)
                                        {             
                                            if (host_io.ToUpper().Trim().Equals(host_man.ToUpper().Trim())) 
                                            {
                                                st_hosts.Pop();
                                                break;
                                            }
                                        }
                                    }
                                    if (st_hosts.Count > 0)
                                    {
                                        isBuild = true;
                                        return isBuild;
                                    }
                                }
                                else if (dCount != mCount)
                                {
                                    isBuild = true;
                                    return isBuild;
                                }

                                // Reached only when the host lists had equal length and every
                                // device host matched, which marks this device module as found in
                                // the manifest.
                                if (st_hosts.Count == 0)
                                {
                                   st_modulename.Pop();
                                }
                            }
                        }
                    }
                }
                else
                {
                    isBuild = true;
                }

                if (st_modulename.Count > 0)
                {
                    isBuild = true;
                }
                return isBuild;
            }
        }

        /// <summary>
        /// Returns the live list that CreateGroupNodes appends to, not a copy. It stays empty until
        /// CreateNodeObjectsForAutoConfigFiles has run.
        /// </summary>
        public List<GroupDetailNode> GroupNodes
        {
            get { return m_GroupNodes; }
        }

        #endregion

        #region General Methods
        /// <summary>
        /// The steps run in a fixed order. Both archives are unpacked first because master manifest
        /// parsing, CreateGroupNodes and GetMastermanifestFileSize all read the temporary
        /// directories. PrepareGroupAndModuleDetailMap must fill the group map before
        /// CreateGroupNodes reads it. The finally block deletes whichever directories were created,
        /// even when a later step throws, and exceptions reach the caller unchanged. The method
        /// returns true whenever it does not throw.
        /// </summary>
        public bool CreateNodeObjectsForAutoConfigFiles()
        {
            try
            {
                // The fields are assigned one at a time, so if ExtractIODar throws, the manifest
                // directory already recorded is still removed in finally.
                m_TempManifestDarPath = ExtractManifestDar();
                m_TempIODarPath = ExtractIODar();
                // Expects manifest-master.xml at the top of the extracted directory. If it is
                // absent, the parse step does nothing and the manifest-side map stays empty.
                ExtractPackAndHostNameFromMasterManifest(m_TempManifestDarPath + "\\manifest-master.xml");
                PrepareGroupAndModuleDetailMap();
                CreateGroupNodes();
                // Runs after the master manifest was replaced in place, so when UCLProcessFile
                // returned zero the size recorded is that of its output file.
                GetMastermanifestFileSize();
            }
            catch
            {
                throw;
            }
            finally
            {
                if (m_TempManifestDarPath != null)
                {
                    FileUtils.DeleteReadonlyDirectory(m_TempManifestDarPath);
                }

                if (m_TempIODarPath != null)
                {
                    FileUtils.DeleteReadonlyDirectory(m_TempIODarPath);
                }
            }
            return true;
        }
 
        /// <summary>
        /// This method is responsible for creating a map between the Hostname and the packname
        /// under the same module
        /// </summary>
        /// <param name="masterManifestPath"></param>
        private void ExtractPackAndHostNameFromMasterManifest(string masterManifestPath)
        {
            // Rewrites the master manifest through UCLProcessFile before parsing it. Each PACK
            // element's Name then locates manifest-<Name>.xml beside the master manifest, and the
            // key built from that pack manifest collects the Name. Pack manifests that do not
            // exist are skipped without a message.
            List<string> hostNames = null;
            string packName = null;
            string packManifestFileName = null;
            string dirPath = null;
            string filePath = null;
            string packNameFromPackManifest = null;
            // The temporary name becomes a directory below: the file at that path is deleted and a
            // directory of the same name is created in its place.
            string tempFilePath = FileUtils.GetTempFileName();

            XmlDocument xmlDoc = new XmlDocument();
            // With XmlResolver null, XmlDocument does not fetch external DTDs or entities
            // referenced by the manifest.
            xmlDoc.XmlResolver = null;
            try
            {
                if (File.Exists(masterManifestPath))
                {
                    File.Delete(tempFilePath);
                    Directory.CreateDirectory(tempFilePath);
                    // The original is moved aside so UCLProcessFile can write its inflated output
                    // to the original path, which is the file loaded below. On a nonzero result
                    // the moved copy is put back, so the unprocessed file is loaded instead.
                    File.Move(masterManifestPath, tempFilePath + "\\manifest-master.xml");
                    int result = UCLProcessFile(tempFilePath + "\\manifest-master.xml", masterManifestPath, true, 8192);
                    
                    if(result==0)
                        File.Delete(tempFilePath + "\\manifest-master.xml");
                    else
                        File.Move(tempFilePath + "\\manifest-master.xml", masterManifestPath);

                    xmlDoc.Load(masterManifestPath);
                    if (xmlDoc != null)
                    {
                        // Only top-level nodes named MASTERMANIFEST in any case are searched, and
                        // only their direct PACK element children; deeper elements are not
                        // visited.
                        foreach (XmlNode outer in xmlDoc.ChildNodes)
                        {
                            if (outer.Name.ToUpper().Equals("MASTERMANIFEST"))
                            {
                                foreach (XmlNode inner in outer.ChildNodes)
                                {
                                    if (inner.Name.ToUpper().Equals("PACK") && inner.NodeType == XmlNodeType.Element)
                                    {
                                        packName = null;
                                        packManifestFileName = null;
                                        dirPath = null;
                                        filePath = null;
                                        packNameFromPackManifest = null;
                                        // A PACK element without a Name attribute makes the
                                        // indexer return null, so .Value throws
                                        // NullReferenceException. Example: Name P7 looks for
                                        // manifest-P7.xml in the master manifest's directory.
                                        packName = inner.Attributes["Name"].Value;
                                        packManifestFileName = "manifest-" + packName + ".xml";
                                        dirPath = Path.GetDirectoryName(masterManifestPath);
                                        filePath = Path.Combine(dirPath, packManifestFileName);
                                        if (File.Exists(filePath))
                                        {
                                            // An empty Module or HostAddress attribute makes the
                                            // returned key null, and ContainsKey then throws
                                            // ArgumentNullException. Several PACK names that
                                            // resolve to the same key share one list.
                                            packNameFromPackManifest = EatractPackNameFromPackManifest(filePath);
                                            if (m_ModuleNameAndHostNameMapFromManifest.ContainsKey(packNameFromPackManifest))
                                            {
                                                m_ModuleNameAndHostNameMapFromManifest[packNameFromPackManifest].Add(packName);
                                            }
                                            else
                                            {
                                                hostNames = new List<string>();
                                                hostNames.Add(packName);
                                                m_ModuleNameAndHostNameMapFromManifest.Add(packNameFromPackManifest, hostNames);
                                            }   
                                        }
                                    }
                                }
                            }
                        }    
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This method is responsible for reading each pack manfiles and extracting the 
        /// modulename and hostname
        /// </summary>
        /// <param name="packManifestFilePath"></param>
        /// <returns>modulename_hostname as string</returns>
        private string EatractPackNameFromPackManifest(string packManifestFilePath)
        {
            // Returns the key for the first top-level PACKMANIFEST node only: the first four
            // characters of its Module attribute, a dash and its HostAddress. Example: Module
            // ABCD01 with HostAddress host7 gives ABCD-host7. An empty attribute ends the scan and
            // returns null. A missing attribute throws NullReferenceException, and a Module
            // shorter than four characters makes Substring throw ArgumentOutOfRangeException.
            string moduleName = null;
            string hostip = null;
            string packName = null;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                // A missing file, or a document without a PACKMANIFEST node, also returns null.
                if (File.Exists(packManifestFilePath))
                {
                    xmlDoc.Load(packManifestFilePath);
                    if (xmlDoc != null)
                    {
                        foreach (XmlNode outer in xmlDoc.ChildNodes)
                        {
                            moduleName = null;
                            hostip = null;
                            packName = null;
                            if (outer.Name.ToUpper().Equals("PACKMANIFEST"))
                            {
                                moduleName = outer.Attributes["Module"].Value;
                                if ((moduleName == null) || (moduleName.Length == 0))
                                {
                                    break;
                                }
                                hostip = outer.Attributes["HostAddress"].Value;
                                if ((hostip == null) || (hostip.Length == 0))
                                {
                                    break;
                                }

                                packName = moduleName.Substring(0, 4) + "-" + hostip;
                                break;   
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return packName;
        }

        /// <summary>
        /// Build configuration nodes to be added to the tree
        /// </summary>
        /// <param name="results"></param>
        /// <param name="groupNodes"></param>
        public void BuildConfigNodesForGLTree(CompareResultNode results, IList<GroupDetailNode> groupNodes)
        {
            // Builds result nodes under results. Each ordinary group becomes a child node holding
            // its modules, while modules of the Distributed I/O root group attach straight to
            // results. Every module holds channel nodes. Each channel holds its manifest file, a
            // Configuration Files node and one node per processor with base load, boot loader and
            // firmware sizes. Master manifest rows and a final total row follow the groups.
            CompareResultNode groupResultNode = null;
            CompareResultNode moduleResultNode = null;
            CompareResultNode sysInitPcodeResultNode = null;
            CompareResultNode ioPackResultNode = null;
            CompareResultNode sysPcodeResultNode = null;
            CompareResultNode platformPcodeResultNode = null;
            CompareResultNode consumerXmlResultNode = null;
            CompareResultNode inputXmlResultNode = null;
            CompareResultNode outputXmlResultNode = null;
            CompareResultNode auxFilesXmlResultNode = null;
            CompareResultNode profibusDbmResultNode = null;
            CompareResultNode buildTotalResultNode = null;
           
            CompareResultNode channelResultNode = null;
            CompareResultNode manifestFileResultNode = null;
            CompareResultNode configFileResulNode = null;
            CompareResultNode processorResultNode = null;
            CompareResultNode baseloadFileResultNode = null;
            CompareResultNode bootloadFileResultNode = null;
            CompareResultNode firmwareFileResultNode = null;
            CompareResultNode masterManifestResultNode = null;
            
            // The per-kind size variables are reused for every file and only carry the value of
            // the file being handled at the moment.
            double ioPackSize = 0;
            double consumerSize = 0;
            double inputSize = 0;
            double outputSize = 0;
            double auxSize = 0;
            double profibusSize = 0;
            double sysPcodeSize = 0;
            double platformPcodeSize = 0;
            double sysInitPcodeSize = 0;
            double manifestSize = 0;
            double totalSize = 0;
            double baseloadSize = 0;
            double bootloadSize = 0;
            double firmwareSize = 0;
            // Maps each file name already counted to its rounded size in KB. A name seen again,
            // such as a file shared by two channels, is still shown, but with
            // AutoReconfigFilesAlreadyIncluded in the last column and without being added to
            // totalFileSize again. Matching is by file name alone and is case-sensitive.
            Dictionary<string, double> addedFileMap = new Dictionary<string, double>();
            double totalFileSize = 0;

            try
            {
                foreach (GroupDetailNode groupObject in groupNodes)
                {
                    // A Distributed I/O root group gets no group node; its modules go directly
                    // into results further down.
                    if (!groupObject.IsDistributedIORootNode)
                    {
                        groupResultNode = new CompareResultNode(groupObject.GroupName, CompareResult.Equal, CompareLevel.NoDiff);
                    }
                    else
                    {
                        groupResultNode = null;
                    }

                    foreach (ModuleDetailNode moduleObject in groupObject.ModuleDetailNodes)
                    {
                        // NoPackManifestFileFound holds the found flag from
                        // GetPackManifestFileSize, so this branch runs when a host of the module
                        // had no manifest file. Such modules get a single row giving the reason
                        // and add nothing to the total.
                        if (!moduleObject.NoPackManifestFileFound)
                        {
                            // Matched on the upper-cased first four characters of the module name,
                            // the same form PrepareGroupAndModuleDetailMap stores. A module name
                            // shorter than four characters throws ArgumentOutOfRangeException.
                            if (m_ModulesNotSupportingAutoReconfig.Contains(moduleObject.ModuleName.Substring(0,4).ToUpper()))
                            {
                                moduleResultNode = new CompareResultNode(moduleObject.ModuleDisplayName, CompareResult.Equal, CompareLevel.NoDiff, UtilResources.AutoReconfigurationNotSupported);
                            }
                            else
                            {
                                moduleResultNode = new CompareResultNode(moduleObject.ModuleDisplayName, CompareResult.Equal, CompareLevel.NoDiff, UtilResources.AutoReconfigBuildFilesMissing);
                            }
                            
                            if (groupResultNode != null && !groupObject.IsDistributedIORootNode)
                            {
                                groupResultNode.Differences.Add(moduleResultNode);
                            }
                            else
                            {
                                results.Differences.Add(moduleResultNode);
                            }

                           continue;

                        }
                        // Modules reaching this point had a manifest file for every host, so each
                        // channel below has its manifest size in FileName_Size_Map.
                        moduleResultNode = new CompareResultNode(moduleObject.ModuleDisplayName, true, CompareResult.Equal, CompareLevel.NoDiff);

                        foreach (ChannelDetailNode channelInfoObject in moduleObject.ChannelDetailNodes)
                        {
                            // Each channel is named after the letter SetChannel assigned to it.
                            channelResultNode = new CompareResultNode("Channel - " + channelInfoObject.ChannelName, CompareResult.Equal, CompareLevel.NoDiff);

                            //Processing manifest file
                            manifestSize = (channelInfoObject.FileName_Size_Map[channelInfoObject.ManifestFileName] / 1024d);
                            // Sizes are shown in KB rounded to two decimals: 1000 bytes gives
                            // 0.9765625, which rounds to 0.98, and 3072 bytes gives 3. The total
                            // adds these rounded values, so it can differ slightly from converting
                            // the byte total once.
                            manifestSize = System.Math.Round(manifestSize, 2);
                            
                            if (!addedFileMap.ContainsKey(channelInfoObject.ManifestFileName))
                            {
                                addedFileMap.Add(channelInfoObject.ManifestFileName, manifestSize);
                                totalFileSize = totalFileSize + manifestSize;
                                manifestFileResultNode = new CompareResultNode("Manifest File", CompareResult.Equal, CompareLevel.NoDiff, channelInfoObject.ManifestFileName, manifestSize.ToString(), manifestSize.ToString());
                            }
                            else
                            {
                               manifestFileResultNode = new CompareResultNode("Manifest File", CompareResult.Equal, CompareLevel.NoDiff, channelInfoObject.ManifestFileName, manifestSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                            }
                            
                            channelResultNode.Differences.Add(manifestFileResultNode);

                            //Processing config files
                            configFileResulNode = new CompareResultNode("Configuration Files", CompareResult.Equal, CompareLevel.NoDiff);

                            // Each file name is matched by lower-cased substring in the order
                            // below and falls into the first kind that matches. sysinit.pcode,
                            // platform.pcode and system.pcode are tested before the generic .pcode
                            // test, which would otherwise label them IOPack configuration. A file
                            // matching no pattern gets no row and is not counted.
                            foreach (string configFile in channelInfoObject.ConfigFileNames)
                            {

                                if (configFile.ToLower().IndexOf("sysinit.pcode") != -1)
                                {
                                    sysInitPcodeSize = (channelInfoObject.FileName_Size_Map[configFile] / 1024d);
                                    sysInitPcodeSize = System.Math.Round(sysInitPcodeSize, 2);
                                    
                                    if (!addedFileMap.ContainsKey(configFile))
                                    {
                                        addedFileMap.Add(configFile, sysInitPcodeSize);
                                        totalFileSize = totalFileSize + sysInitPcodeSize;
                                        sysInitPcodeResultNode = new CompareResultNode("Sysinit.Pcode", CompareResult.Equal, CompareLevel.NoDiff, configFile, sysInitPcodeSize.ToString(), sysInitPcodeSize.ToString());
                                    }
                                    else
                                    {
                                        sysInitPcodeResultNode = new CompareResultNode("Sysinit.Pcode", CompareResult.Equal, CompareLevel.NoDiff, configFile, sysInitPcodeSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                    }

                                    configFileResulNode.Differences.Add(sysInitPcodeResultNode);
                                }
                                else if (configFile.ToLower().IndexOf("platform.pcode") != -1)
                                {
                                    platformPcodeSize = (channelInfoObject.FileName_Size_Map[configFile] / 1024d);
                                    platformPcodeSize = System.Math.Round(platformPcodeSize, 2);

                                    if (!addedFileMap.ContainsKey(configFile))
                                    {
                                        addedFileMap.Add(configFile, platformPcodeSize);
                                        totalFileSize = totalFileSize + platformPcodeSize;
                                        platformPcodeResultNode = new CompareResultNode("Platform.Pcode", CompareResult.Equal, CompareLevel.NoDiff, configFile, platformPcodeSize.ToString(), platformPcodeSize.ToString());
                                    }
                                    else
                                    {
                                       platformPcodeResultNode = new CompareResultNode("Platform.Pcode", CompareResult.Equal, CompareLevel.NoDiff, configFile, platformPcodeSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                    }
                                    configFileResulNode.Differences.Add(platformPcodeResultNode);
                                }
                                else if (configFile.ToLower().IndexOf("system.pcode") != -1)
                                {
                                    sysPcodeSize = (channelInfoObject.FileName_Size_Map[configFile] / 1024d);
                                    sysPcodeSize = System.Math.Round(sysPcodeSize, 2);

                                    if (!addedFileMap.ContainsKey(configFile))
                                    {
                                        addedFileMap.Add(configFile, sysPcodeSize);
                                        totalFileSize = totalFileSize + sysPcodeSize;
                                        sysPcodeResultNode = new CompareResultNode("System.Pcode", CompareResult.Equal, CompareLevel.NoDiff, configFile, sysPcodeSize.ToString(), sysPcodeSize.ToString());
                                    }
                                    else
                                    {
                                       sysPcodeResultNode = new CompareResultNode("System.Pcode", CompareResult.Equal, CompareLevel.NoDiff, configFile, sysPcodeSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                    }
                                    configFileResulNode.Differences.Add(sysPcodeResultNode);
                                }
                                else if (configFile.ToLower().IndexOf(".pcode") != -1)
                                {
                                    ioPackSize = (channelInfoObject.FileName_Size_Map[configFile] / 1024d);
                                    ioPackSize = System.Math.Round(ioPackSize, 2);

                                    if (!addedFileMap.ContainsKey(configFile))
                                    {
                                        addedFileMap.Add(configFile, ioPackSize);
                                        totalFileSize = totalFileSize + ioPackSize;
                                        ioPackResultNode = new CompareResultNode("IOPack-Config.Pcode", CompareResult.Equal, CompareLevel.NoDiff, configFile, ioPackSize.ToString(), ioPackSize.ToString());
                                    }
                                    else
                                    {
                                        ioPackResultNode = new CompareResultNode("IOPack-Config.Pcode", CompareResult.Equal, CompareLevel.NoDiff, configFile, ioPackSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                    }
                                    configFileResulNode.Differences.Add(ioPackResultNode);
                                }
                                else if (configFile.ToLower().IndexOf("ionet-egd-consumer.xml") != -1)
                                {
                                    consumerSize = (channelInfoObject.FileName_Size_Map[configFile] / 1024d);
                                    consumerSize = System.Math.Round(consumerSize, 2);

                                    if (!addedFileMap.ContainsKey(configFile))
                                    {
                                        addedFileMap.Add(configFile, consumerSize);
                                        totalFileSize = totalFileSize + consumerSize;
                                        consumerXmlResultNode = new CompareResultNode("IONet-EGD-Consumer.Xml", CompareResult.Equal, CompareLevel.NoDiff, configFile, consumerSize.ToString(), consumerSize.ToString());
                                    }
                                    else
                                    {
                                    consumerXmlResultNode = new CompareResultNode("IONet-EGD-Consumer.Xml", CompareResult.Equal, CompareLevel.NoDiff, configFile, consumerSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                    }
                                    configFileResulNode.Differences.Add(consumerXmlResultNode);
                                }
                                else if (configFile.ToLower().IndexOf("ionet-egd-inputs.xml") != -1)
                                {
                                    inputSize = (channelInfoObject.FileName_Size_Map[configFile] / 1024d);
                                    inputSize = System.Math.Round(inputSize, 2);
                                    
                                    if (!addedFileMap.ContainsKey(configFile))
                                    {
                                        addedFileMap.Add(configFile, inputSize);
                                        totalFileSize = totalFileSize + inputSize;
                                        inputXmlResultNode = new CompareResultNode("IONet-EGD-Input.Xml", CompareResult.Equal, CompareLevel.NoDiff, configFile, inputSize.ToString(), inputSize.ToString());
                                    }
                                    else
                                    {
                                       inputXmlResultNode = new CompareResultNode("IONet-EGD-Input.Xml", CompareResult.Equal, CompareLevel.NoDiff, configFile, inputSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                    }
                                    configFileResulNode.Differences.Add(inputXmlResultNode);
                                }
                                else if (configFile.ToLower().IndexOf("ionet-egd-outputs.xml") != -1)
                                {
                                    outputSize = (channelInfoObject.FileName_Size_Map[configFile] / 1024d);
                                    outputSize = System.Math.Round(outputSize, 2);

                                    if (!addedFileMap.ContainsKey(configFile))
                                    {
                                        addedFileMap.Add(configFile, outputSize);
                                        totalFileSize = totalFileSize + outputSize;
                                        outputXmlResultNode = new CompareResultNode("IONet-EGD-Output.Xml", CompareResult.Equal, CompareLevel.NoDiff, configFile, outputSize.ToString(), outputSize.ToString());
                                    }
                                    else
                                    {
                                        outputXmlResultNode = new CompareResultNode("IONet-EGD-Output.Xml", CompareResult.Equal, CompareLevel.NoDiff, configFile, outputSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                    }
                                    configFileResulNode.Differences.Add(outputXmlResultNode);
                                }
                                else if (configFile.ToLower().IndexOf("_aux-files.xml") != -1)
                                {
                                    auxSize = (channelInfoObject.FileName_Size_Map[configFile] / 1024d);
                                    auxSize = System.Math.Round(auxSize, 2);

                                    if (!addedFileMap.ContainsKey(configFile))
                                    {
                                        addedFileMap.Add(configFile, auxSize);
                                        totalFileSize = totalFileSize + auxSize;
                                        auxFilesXmlResultNode = new CompareResultNode("Aux-Files.Xml", CompareResult.Equal, CompareLevel.NoDiff, configFile, auxSize.ToString(), auxSize.ToString());
                                    }
                                    else
                                    {
                                        auxFilesXmlResultNode = new CompareResultNode("Aux-Files.Xml", CompareResult.Equal, CompareLevel.NoDiff, configFile, auxSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                    }
                                    configFileResulNode.Differences.Add(auxFilesXmlResultNode);
                                }
                                else if (configFile.ToLower().IndexOf("_profibus.dbm") != -1)
                                {
                                    profibusSize = (channelInfoObject.FileName_Size_Map[configFile] / 1024d);
                                    profibusSize = System.Math.Round(profibusSize, 2);

                                    if (!addedFileMap.ContainsKey(configFile))
                                    {
                                        addedFileMap.Add(configFile, profibusSize);
                                        totalFileSize = totalFileSize + profibusSize;
                                        profibusDbmResultNode = new CompareResultNode("Profibus.Dbm", CompareResult.Equal, CompareLevel.NoDiff, configFile, profibusSize.ToString(), profibusSize.ToString());
                                    }
                                    else
                                    {
                                        profibusDbmResultNode = new CompareResultNode("Profibus.Dbm", CompareResult.Equal, CompareLevel.NoDiff, configFile, profibusSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                    }
                                    configFileResulNode.Differences.Add(profibusDbmResultNode);
                                }
                            }
                            channelResultNode.Differences.Add(configFileResulNode);
                            // Processor rows use the category-to-file-name map built by
                            // CreateProcessorNodeDetail. The category key (BASELOAD, BOOTLOAD or
                            // FIRMWARE from PrepareGroupAndModuleDetailMap) chooses the label, and
                            // the size is looked up by file name.
                            foreach (ProcessorDetailNode processorInfoObject in channelInfoObject.ProcessorDetailNodes)
                            {
                                processorResultNode = new CompareResultNode(processorInfoObject.ProcessorType, CompareResult.Equal, CompareLevel.NoDiff);

                                foreach (KeyValuePair<string, string> bbfrmPair in processorInfoObject.BaseBootFirmCompactFlash_FileName_Map)
                                {
                                    if (bbfrmPair.Key.ToLower().IndexOf("baseload") != -1)
                                    {
                                        baseloadSize = (processorInfoObject.BaseBootFirmCompactFlashFile_Size_Map[bbfrmPair.Value] / 1024d);
                                        baseloadSize = System.Math.Round(baseloadSize, 2);

                                        if (!addedFileMap.ContainsKey(bbfrmPair.Value))
                                        {
                                            addedFileMap.Add(bbfrmPair.Value, baseloadSize);
                                            totalFileSize = totalFileSize + baseloadSize;
                                            baseloadFileResultNode = new CompareResultNode("BaseLoad Size", CompareResult.Equal, CompareLevel.NoDiff, bbfrmPair.Value, baseloadSize.ToString(), baseloadSize.ToString());
                                        }
                                        else
                                        {
                                            baseloadFileResultNode = new CompareResultNode("BaseLoad Size", CompareResult.Equal, CompareLevel.NoDiff, bbfrmPair.Value, baseloadSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                        }
                                        processorResultNode.Differences.Add(baseloadFileResultNode);
                                    }
                                    else if (bbfrmPair.Key.ToLower().IndexOf("bootload") != -1)
                                    {
                                        bootloadSize = (processorInfoObject.BaseBootFirmCompactFlashFile_Size_Map[bbfrmPair.Value] / 1024d);
                                        bootloadSize = System.Math.Round(bootloadSize, 2);

                                        if (!addedFileMap.ContainsKey(bbfrmPair.Value))
                                        {
                                            addedFileMap.Add(bbfrmPair.Value, bootloadSize);
                                            totalFileSize = totalFileSize + bootloadSize;
                                            bootloadFileResultNode = new CompareResultNode("BootLoader Size", CompareResult.Equal, CompareLevel.NoDiff, bbfrmPair.Value, bootloadSize.ToString(), bootloadSize.ToString());
                                        }
                                        else
                                        {
                                            bootloadFileResultNode = new CompareResultNode("BootLoader Size", CompareResult.Equal, CompareLevel.NoDiff, bbfrmPair.Value, bootloadSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);
                                        }
                                        processorResultNode.Differences.Add(bootloadFileResultNode);
                                    }
                                    else if (bbfrmPair.Key.ToLower().IndexOf("firmware") != -1)
                                    {
                                        firmwareSize = (processorInfoObject.BaseBootFirmCompactFlashFile_Size_Map[bbfrmPair.Value] / 1024d);
                                        firmwareSize = System.Math.Round(firmwareSize, 2);

                                        if (!addedFileMap.ContainsKey(bbfrmPair.Value))
                                        {
                                            addedFileMap.Add(bbfrmPair.Value, firmwareSize);
                                            totalFileSize = totalFileSize + firmwareSize;
                                            firmwareFileResultNode = new CompareResultNode("Firmware Size", CompareResult.Equal, CompareLevel.NoDiff, bbfrmPair.Value, firmwareSize.ToString(), firmwareSize.ToString());
                                        }
                                        else
                                        {
                                           firmwareFileResultNode = new CompareResultNode("Firmware Size", CompareResult.Equal, CompareLevel.NoDiff, bbfrmPair.Value, firmwareSize.ToString(), UtilResources.AutoReconfigFilesAlreadyIncluded);  
                                        }
                                        processorResultNode.Differences.Add(firmwareFileResultNode);
                                    }
                                }
                                channelResultNode.Differences.Add(processorResultNode);
                            }
                            moduleResultNode.Differences.Add(channelResultNode);
                        }
                        // Uses the same placement rule as the modules without manifests above:
                        // into the group node when there is one, otherwise straight into results.
                        if (groupResultNode != null && !groupObject.IsDistributedIORootNode)
                        {
                            groupResultNode.Differences.Add(moduleResultNode);
                        }
                        else
                        {
                            results.Differences.Add(moduleResultNode);
                        }
                    }
                    // Group nodes are added after all their modules, so a group with no modules
                    // still appears as a node without children.
                    if (groupResultNode != null)
                    {
                        results.Differences.Add(groupResultNode);
                    }
                }

                // Master manifest files are added to the total every time, without the
                // addedFileMap check, and appear after all group and module rows.
                foreach (KeyValuePair<string, long> masterManifestFileSizePair in m_MasterManifestFile_Size_Map)
                {
                    manifestSize = (masterManifestFileSizePair.Value / 1024d);
                    manifestSize = System.Math.Round(manifestSize, 2);

                    totalFileSize = totalFileSize + manifestSize;

                    masterManifestResultNode = new CompareResultNode("Master manifest", CompareResult.Equal, CompareLevel.NoDiff, masterManifestFileSizePair.Key, manifestSize.ToString(), manifestSize.ToString());
                    results.Differences.Add(masterManifestResultNode);
                }

                // Rounds once more because adding many two-decimal values as doubles can leave
                // tiny binary fractions; for example, 0.1 + 0.2 gives 0.30000000000000004.
                totalFileSize = System.Math.Round(totalFileSize, 2);

                // The total row leaves the name and first size column empty and puts the sum in
                // the last column.
                buildTotalResultNode = new CompareResultNode("Total Auto Reconfiguration Download Size", CompareResult.Equal, CompareLevel.NoDiff, "", "", totalFileSize.ToString());
                results.Differences.Add(buildTotalResultNode);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates one GroupDetailNode per group key, in the dictionary's enumeration order, and
        /// appends it to GroupNodes. The temporary directories must still exist, because the
        /// channel steps read files from them.
        /// </summary>
        private void CreateGroupNodes()
        {
            GroupDetailNode groupDetailNode = null;
            foreach (KeyValuePair<string, IList<ConfigModuleDetail>> groupNameModulepair in m_GroupName_ModuleDetail_Map)
            {
                groupDetailNode = new GroupDetailNode();
                groupDetailNode.GroupName = groupNameModulepair.Key;

                // ToLower makes the test ignore letter case, so Distributed I/O in any case marks
                // the root group whose modules BuildConfigNodesForGLTree places directly under
                // results.
                if (groupDetailNode.GroupName.ToLower().Equals("distributed i/o"))
                {
                groupDetailNode.IsDistributedIORootNode = true;
                }
                CreateModuleNodesForCurrentGroup(groupDetailNode, groupNameModulepair.Value);
                GroupNodes.Add(groupDetailNode);
            }
        }

        /// <summary>
        /// Copies each module's names into a new ModuleDetailNode, builds its channels from the
        /// host names collected for it, then adds the node to the group in the original module
        /// order.
        /// </summary>
        private void CreateModuleNodesForCurrentGroup(GroupDetailNode groupNodeObj, IList<ConfigModuleDetail> moduleDetailList)
        {
            ModuleDetailNode moduleDetailNodeObj = null;
            foreach (ConfigModuleDetail  moduleObj in moduleDetailList)
            {
                moduleDetailNodeObj = new ModuleDetailNode();
                moduleDetailNodeObj.ParentGroupName = groupNodeObj.GroupName;
                moduleDetailNodeObj.ModuleName = moduleObj.ModuleName;
                moduleDetailNodeObj.ModuleDisplayName = moduleObj.ModuleDisplayName;
                CreateChannelNodeForCurrentModule(moduleDetailNodeObj, moduleObj, moduleObj.HostNames);
                groupNodeObj.ModuleDetailNodes.Add(moduleDetailNodeObj);
                
            }
        }

        /// <summary>
        /// Builds one channel per host name, in order. The first host without a manifest file sets
        /// NoPackManifestFileFound to false and stops the loop, and channels already added for
        /// earlier hosts stay on the node. Otherwise the flag ends as true, which
        /// BuildConfigNodesForGLTree reads as manifests present.
        /// </summary>
        private void CreateChannelNodeForCurrentModule(ModuleDetailNode moduleDetailNodeObj, ConfigModuleDetail moduleDetails, List<string> hostNames)
        {
            bool manifetsFileFound = false;
            ChannelDetailNode channelDetailNodeobj = null;
            int i_ChannelCount = 0;
            foreach (string hostName in hostNames)
            {
                channelDetailNodeobj = new ChannelDetailNode();
                channelDetailNodeobj.ParentModuleDetailNode = moduleDetailNodeObj;
                channelDetailNodeobj.ParentModuleNodeName = moduleDetailNodeObj.ModuleDisplayName;
                channelDetailNodeobj.HostName = hostName;
                manifetsFileFound = GetPackManifestFileSize(channelDetailNodeobj, hostName);

                if (!manifetsFileFound)
                {
                    moduleDetailNodeObj.NoPackManifestFileFound = manifetsFileFound;
                    break;
                }
                moduleDetailNodeObj.NoPackManifestFileFound = manifetsFileFound;

                GetPackConfigFilesSize(channelDetailNodeobj, hostName);
                // SetChannel must run before CreateProcessorNodeDetail, which copies ChannelName
                // into each processor node's ParentChannelNodeName.
                SetChannel(moduleDetailNodeObj, channelDetailNodeobj, i_ChannelCount);
                CreateProcessorNodeDetail(channelDetailNodeobj, moduleDetails, hostName);
                moduleDetailNodeObj.ChannelDetailNodes.Add(channelDetailNodeobj);
                // The counter rises only for channels actually added, so a channel's name follows
                // its position among the hosts that succeeded.
                i_ChannelCount++;
            }
        }

        /// <summary>
        /// Names channels by position: index 0, 1 and 2 become R, S and T. A fourth or later
        /// channel matches no case and keeps whatever ChannelName it already had.
        /// </summary>
        private void SetChannel(ModuleDetailNode moduleDetailNodeObj, ChannelDetailNode channelDetailNodeobj, int iChannelCount)
        {
            switch (iChannelCount)
            {
                case 0:
                channelDetailNodeobj.ChannelName = "R";
                break;
                case 1:
                channelDetailNodeobj.ChannelName = "S";
                break;
                case 2:
                channelDetailNodeobj.ChannelName = "T";
                break;
            }
        }

        /// <summary>
        /// Adds one processor node per processor type, but only when the module has both a
        /// non-empty ProcessorTypes list and a non-empty type-to-files map. For each category and
        /// path pair, a file that exists is recorded in three places: the plain file list, category
        /// to name, and name to length in bytes. Paths that do not exist are skipped without a row.
        /// Every channel of the module gets its own processor nodes built from the same
        /// module-level paths.
        /// </summary>
        private void CreateProcessorNodeDetail(ChannelDetailNode channelDetailNodeobj, ConfigModuleDetail moduleDetails, string hostname)
        {
            ProcessorDetailNode processorDetailNodeObj = null;
            if (moduleDetails.ProcessorTypes != null && moduleDetails.ProcessorTypes.Count > 0 && moduleDetails.ProcesorType__BaseBootFirm_FilePaths_Map__Map != null && moduleDetails.ProcesorType__BaseBootFirm_FilePaths_Map__Map.Count > 0)
            {
                foreach (KeyValuePair<string, Dictionary<string, string>> processorTypeFilesPair in moduleDetails.ProcesorType__BaseBootFirm_FilePaths_Map__Map)
	            {
            		 processorDetailNodeObj = new ProcessorDetailNode();
                    processorDetailNodeObj.ParentModuleName = channelDetailNodeobj.ParentModuleNodeName;
                    processorDetailNodeObj.ParentChannelNodeName = channelDetailNodeobj.ChannelName;
                    processorDetailNodeObj.ProcessorType = processorTypeFilesPair.Key;
                    foreach (KeyValuePair<string, string> bbfrmPath in processorTypeFilesPair.Value)
                    {
                        string filePath = bbfrmPath.Value;
                        if (File.Exists(filePath))
                        {
                            FileInfo fileInfo = new FileInfo(filePath);
                            // Two categories pointing at files with the same name would make the
                            // Add on the name-to-size map throw ArgumentException.
                            processorDetailNodeObj.BaseBootFirmCompactFlashFiles.Add(fileInfo.Name);
                            processorDetailNodeObj.BaseBootFirmCompactFlash_FileName_Map.Add(bbfrmPath.Key, fileInfo.Name);
                            processorDetailNodeObj.BaseBootFirmCompactFlashFile_Size_Map.Add(fileInfo.Name, fileInfo.Length);
                        }
                    }
                    channelDetailNodeobj.ProcessorDetailNodes.Add(processorDetailNodeObj);
                }
            }
        }
        /// <summary>
        /// Unpacks Output\Manifest.dar from the device's working directory into a new temporary
        /// directory and returns that directory's path. A missing archive throws
        /// FileNotFoundException before anything is created.
        /// </summary>
        private string ExtractManifestDar()
        {
            string manifestDarPath = null;
            string dirPath = null;
            manifestDarPath = Path.Combine(m_Device.WorkingDirectory,"Output\\Manifest.dar");
            if (!File.Exists(manifestDarPath))
            {
                throw new FileNotFoundException("Manifest.Dar not fount at "+ manifestDarPath);
            }
            dirPath = FileUtils.GetTempFileName();
            UnZip(manifestDarPath, dirPath);
            return dirPath;
        }

        /// <summary>
        /// Works like ExtractManifestDar, but for Output\IO.dar, whose contents
        /// GetPackConfigFilesSize later scans for per-host configuration files.
        /// </summary>
        private string ExtractIODar()
        {
            string ioDarPath = null;
            string dirPath = null;
            ioDarPath = Path.Combine(m_Device.WorkingDirectory, "Output\\IO.dar");
            if (!File.Exists(ioDarPath))
            {
                throw new FileNotFoundException("IO.Dar not fount at " + ioDarPath);
            }
            dirPath = FileUtils.GetTempFileName();
            UnZip(ioDarPath, dirPath);
            return dirPath;
        }

        /// <summary>
        /// Walks every LAN module of the device's distributed I/O. For each module it records the
        /// host names, the group, and the base load, boot loader and firmware paths for each
        /// processor type. It also fills m_ModuleNameAndHostNameMapFromDistIO for modules
        /// supporting auto configuration and m_ModulesNotSupportingAutoReconfig for the rest.
        /// Modules that share a group name are appended to the same list.
        /// </summary>
        private void PrepareGroupAndModuleDetailMap()
        {
            Dictionary<string, string> category_Path_Map = null;
            List<string> hostNames = null;
            // These are the category keys stored in each processor's path map.
            // BuildConfigNodesForGLTree picks labels by searching these keys for baseload,
            // bootload and firmware in lower case.
            string[] categories = { "BASELOAD", "BOOTLOAD", "FIRMWARE" };
            string packName = null;
            string[] filePaths;

            foreach (ILanModule lanModuleObj in m_Device.DistributedIO.LanModules)
            {
                string groupName = lanModuleObj.GroupName;
                hostNames = new List<string>();
                ConfigModuleDetail moduleDetail_obj = new ConfigModuleDetail();
                foreach (IIoPack ioPackObj in lanModuleObj.IoPacks)
                {                  
                    moduleDetail_obj.HostNames.Add(ioPackObj.HostName);
                    hostNames.Add(ioPackObj.HostName);
                    // Only the first module with a given name is recorded. A later module with the
                    // same Name keeps its hosts in its own ConfigModuleDetail but not in this map.
                    // A module without I/O packs enters neither map.
                    if (!m_ModuleNameAndHostNameMapFromDistIO.ContainsKey(lanModuleObj.Name))
                    {
                        if (lanModuleObj.ModuleSupportsAutoConfig)
                        {
                            m_ModuleNameAndHostNameMapFromDistIO.Add(lanModuleObj.Name, hostNames);
                        }
                        else 
                        {
                            // Requires a module name of at least four characters; a shorter name
                            // makes Substring throw ArgumentOutOfRangeException.
                            packName = lanModuleObj.Name.Substring(0, 4);
                            packName = packName.ToUpper();
                            if (!m_ModulesNotSupportingAutoReconfig.Contains(packName))
                            {
                                m_ModulesNotSupportingAutoReconfig.Add(packName);
                            }
                        }
                    }
                }
                
                moduleDetail_obj.ModuleName = lanModuleObj.Name;
                moduleDetail_obj.ModuleDisplayName = lanModuleObj.DisplayName;
                if (m_GroupName_ModuleDetail_Map.ContainsKey(groupName))
                {
                    IList<ConfigModuleDetail> moduleDetailList = m_GroupName_ModuleDetail_Map[lanModuleObj.GroupName];
                    moduleDetailList.Add(moduleDetail_obj);
                }
                else
                {
                    IList<ConfigModuleDetail> moduleDetailList = new List<ConfigModuleDetail>();
                    moduleDetailList.Add(moduleDetail_obj);
                    m_GroupName_ModuleDetail_Map.Add(groupName, moduleDetailList);
                }
                
                // Each hardware form gets a fresh category map. Files are found by searching
                // LibraryPath for names ending with the form's file name, and the first match
                // returned by Directory.GetFiles is used.
                foreach (KeyValuePair<string, IIOPackHardwareFormInfo> availableHF in lanModuleObj.AvailableHardwareForms)
                {
                    category_Path_Map = new Dictionary<string, string>();
                    IIOPackHardwareFormInfo hf = availableHF.Value;
                    if (hf.BaseloadFile != null && hf.BaseloadFile.Trim().Length > 0)
                    {
                        filePaths = Directory.GetFiles(lanModuleObj.LibraryPath, "*" + hf.BaseloadFile);
                        if (filePaths != null && filePaths.Length != 0)
                        {
                            category_Path_Map.Add(categories[0], filePaths[0]);
                        }
                    }
                    if (hf.BootloadFile != null && hf.BootloadFile.Trim().Length > 0)
                    {
                        filePaths = Directory.GetFiles(lanModuleObj.LibraryPath, "*" + hf.BootloadFile);
                        if (filePaths != null && filePaths.Length != 0)
                        {
                            category_Path_Map.Add(categories[1], filePaths[0]);
                        }
                    }
                    if (hf.FirmwareFile != null && hf.FirmwareFile.Trim().Length > 0)
                    {
                        filePaths = Directory.GetFiles(lanModuleObj.LibraryPath, "*" + hf.FirmwareFile);
                        if (filePaths != null && filePaths.Length != 0)
                        {
                            category_Path_Map.Add(categories[2], filePaths[0]);
                        }
                    }

                // A form is kept only if it has a non-blank ProcessorType and at least one file
                // was found. Its key joins the part of LibraryClassName before the first
                // underscore to HardwareForm: class name ABC_Lib with form X1 gives ABCX1. A class
                // name without an underscore makes IndexOf return -1, and Substring throws.
                if (hf.ProcessorType != null && hf.ProcessorType.Trim().Length != 0 && category_Path_Map != null && category_Path_Map.Count != 0)
                    {
                        string temp = lanModuleObj.LibraryClassName.Substring(0, lanModuleObj.LibraryClassName.IndexOf("_"));
                        string processorType = temp + hf.HardwareForm;
                        if (moduleDetail_obj.ProcesorType__BaseBootFirm_FilePaths_Map__Map.ContainsKey(processorType) == false)
                        {
                            moduleDetail_obj.ProcesorType__BaseBootFirm_FilePaths_Map__Map.Add(processorType, category_Path_Map);
                            moduleDetail_obj.ProcessorTypes.Add(processorType);
                        }
                        else
                        {
                            // A later form with the same key replaces the earlier path map.
                            // ProcessorTypes already holds the key, so it is not added again.
                            moduleDetail_obj.ProcesorType__BaseBootFirm_FilePaths_Map__Map.Remove(processorType);
                            moduleDetail_obj.ProcesorType__BaseBootFirm_FilePaths_Map__Map.Add(processorType, category_Path_Map);
                        }
                    }
                }

                // Fallback used when no hardware form yielded paths. Per-pack paths are read from
                // the module by pack index. Only the first pack of each hardware-form pair with at
                // least one path fills the BPPB or BPPC entry. These paths are not checked for
                // existence here; CreateProcessorNodeDetail skips any that are missing.
                if (moduleDetail_obj.ProcesorType__BaseBootFirm_FilePaths_Map__Map.Count == 0)
                {
                    int count = 0;
                    foreach (IIoPack ioPackObj in lanModuleObj.IoPacks)
                    {
                        if (ioPackObj.HardwareForm.Equals("H1A") || ioPackObj.HardwareForm.Equals("H2A"))
                        {
                            category_Path_Map = new Dictionary<string, string>();
                            if (lanModuleObj.GetBaseLoadPath(count) != null && lanModuleObj.GetBaseLoadPath(count).Trim().Length > 0)
                        {
                                category_Path_Map.Add(categories[0], lanModuleObj.GetBaseLoadPath(count));
                            }
                            if (lanModuleObj.GetBootLoaderPath(count) != null && lanModuleObj.GetBootLoaderPath(count).Trim().Length > 0)
                            {
                                category_Path_Map.Add(categories[1], lanModuleObj.GetBootLoaderPath(count));
                        }
                            if (lanModuleObj.GetFirmwarePath(count) != null && lanModuleObj.GetFirmwarePath(count).Trim().Length > 0)
                            {
                                category_Path_Map.Add(categories[2], lanModuleObj.GetFirmwarePath(count));
                            }

                            if (category_Path_Map == null || category_Path_Map.Count == 0)
                        {
                                count++;
                                continue;
                            }
                           if (moduleDetail_obj.ProcesorType__BaseBootFirm_FilePaths_Map__Map.ContainsKey("BPPB") == false)
                            {
                                moduleDetail_obj.ProcesorType__BaseBootFirm_FilePaths_Map__Map.Add("BPPB", category_Path_Map);
                                moduleDetail_obj.ProcessorTypes.Add("BPPB");
                            }
                        }
                        else if (ioPackObj.HardwareForm.Equals("H1B") || ioPackObj.HardwareForm.Equals("H2B"))
                        {
                            category_Path_Map = new Dictionary<string, string>();
                            if (lanModuleObj.GetBaseLoadPath(count) != null && lanModuleObj.GetBaseLoadPath(count).Trim().Length > 0)
                            {
                                category_Path_Map.Add(categories[0], lanModuleObj.GetBaseLoadPath(count));
                            }
                            if (lanModuleObj.GetBootLoaderPath(count) != null && lanModuleObj.GetBootLoaderPath(count).Trim().Length > 0)
                            {
                                category_Path_Map.Add(categories[1], lanModuleObj.GetBootLoaderPath(count));
                        }
                            if (lanModuleObj.GetFirmwarePath(count) != null && lanModuleObj.GetFirmwarePath(count).Trim().Length > 0)
                            {
                                category_Path_Map.Add(categories[2], lanModuleObj.GetFirmwarePath(count));
                            }
                            
                            if (category_Path_Map == null || category_Path_Map.Count == 0)
                        {
                                count++;
                                continue;
                            }
                            if (moduleDetail_obj.ProcesorType__BaseBootFirm_FilePaths_Map__Map.ContainsKey("BPPC") == false)
                            {
                                moduleDetail_obj.ProcesorType__BaseBootFirm_FilePaths_Map__Map.Add("BPPC", category_Path_Map);
                                moduleDetail_obj.ProcessorTypes.Add("BPPC");
                            }
                        }
                        // The index advances for every pack, including packs of other hardware
                        // forms and those skipped by continue. This keeps count equal to the
                        // pack's position when it is passed to GetBaseLoadPath and the other
                        // getters.
                        count++;
                    }
                }
                    }
        }

        /// <summary>
        /// Collects configuration files for one channel from the unpacked IO.dar, matching names
        /// that contain the module name, an underscore and the host name. Example: module M1 and
        /// host h2 use the pattern *M1_h2*. Paths containing "backup of" in any case are ignored.
        /// The further IndexOf test is case-sensitive and runs on the whole path. No match leaves
        /// the channel without configuration files.
        /// </summary>
        private void GetPackConfigFilesSize(ChannelDetailNode channelDetailNode, string hostName)
        {
            string packDirPath = m_TempIODarPath;
            string[] allFilePathNames = null;
            allFilePathNames = Directory.GetFiles(packDirPath, "*" + channelDetailNode.ParentModuleDetailNode.ModuleName + "_" + hostName + "*");
            if (allFilePathNames == null || allFilePathNames.Length == 0)
            {
                return;
            }
            foreach (string filePath in allFilePathNames)
            {
                if (filePath != null && !filePath.ToLower().Contains("backup of"))
                {
                    if (filePath != null && filePath.IndexOf(channelDetailNode.ParentModuleDetailNode.ModuleName) >= 0)
                    {
                    FileInfo fileInfo = new FileInfo(filePath);
                    channelDetailNode.ConfigFileNames.Add(fileInfo.Name);
                    channelDetailNode.FileName_Size_Map.Add(fileInfo.Name, fileInfo.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Looks in the unpacked manifest directory for files whose names contain the host name.
        /// Every match is added to the channel's size map, and the last one handled becomes
        /// ManifestFileName, so with several matches the choice follows the order
        /// Directory.GetFiles returns. Returns false when nothing matches or when any step throws,
        /// for example on a name already in the size map. In that case the exception does not reach
        /// the caller.
        /// </summary>
        private bool GetPackManifestFileSize(ChannelDetailNode channelDetailNode, string hostName)
        {
            try
            {
                string[] allFilePathNames = null;
                allFilePathNames = Directory.GetFiles(m_TempManifestDarPath, "*" + hostName + "*");
                if (allFilePathNames == null || allFilePathNames.Length == 0)
                {
                    return false;
                }
                foreach (string filePath in allFilePathNames)
                {
                    FileInfo fileInfo = new FileInfo(filePath);
                    channelDetailNode.ManifestFileName = fileInfo.Name;
                    channelDetailNode.FileName_Size_Map.Add(fileInfo.Name, fileInfo.Length);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Records the name and byte length of every file in the unpacked manifest directory whose
        /// name contains master; nothing is recorded when none match.
        /// </summary>
        private void GetMastermanifestFileSize()
        {
            string[] allFilePathNames = null;
            allFilePathNames = Directory.GetFiles(m_TempManifestDarPath, "*master*");
            if (allFilePathNames == null || allFilePathNames.Length == 0)
            {
                return;
            }
            foreach (string filePath in allFilePathNames)
            {
                FileInfo fileInfo = new FileInfo(filePath);
                m_MasterManifestFile_Size_Map.Add(fileInfo.Name, fileInfo.Length);
            }
        }
        
        /// <summary>
        /// Deletes any file at extractedFilePath, creates a directory there, and writes every entry
        /// except .txt files into it using the java.util.zip ZipFile API. Entries with a null or
        /// empty name are skipped, as are entries whose combined path falls outside the target
        /// directory. Any failure is rethrown as GEException with ErrorReadingFromFile and the
        /// archive path, and the archive is closed in every case.
        /// </summary>
        private void UnZip(string compressedFilePath, string extractedFilePath)
        {
            java.util.zip.ZipFile zipFileObj = null;
            java.util.Enumeration entries;
            try
            {
                File.Delete(extractedFilePath);
                Directory.CreateDirectory(extractedFilePath);
                zipFileObj = new java.util.zip.ZipFile(compressedFilePath);
                entries = zipFileObj.entries();

                while (entries.hasMoreElements())
                {
                    java.util.zip.ZipEntry entry = (java.util.zip.ZipEntry)entries.nextElement();
                    if (entry == null) continue;
                    string entryName = entry.getName();
                    if (entryName == null || entryName.Length == 0) continue;

                    if (!entryName.ToLower().EndsWith(".txt"))
                    {
                        string extractedFilePathName = Path.Combine(extractedFilePath, entryName);
                        // Entry names such as ..\x.xml, or rooted paths, resolve outside the
                        // directory and are skipped instead of written.
                        if (!IsPathInsideDirectory(extractedFilePath, extractedFilePathName)) continue;
                        JavaZipUtils.WriteFileFromZipEntry(zipFileObj, entry, extractedFilePathName);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new GEException(ExceptionResources.ErrorReadingFromFile, exc, compressedFilePath);
            }
            finally
            {
                if (zipFileObj != null)
                {
                    zipFileObj.close();
                }
            }
        }

        /// <summary>
        /// Compares absolute paths without regard to case. The base path gets a trailing separator
        /// first so that a sibling with a longer name is not accepted. For base C:\t\abc,
        /// C:\t\abc\f.xml passes, while C:\t\abcd\f.xml and C:\t\f.xml do not.
        /// </summary>
        private static bool IsPathInsideDirectory(string baseDirectory, string path)
        {
            string basePath = Path.GetFullPath(baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath = basePath + Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
       #endregion
    }
}
