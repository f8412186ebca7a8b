/*
 * Compares the I/O pack configuration built on disk with what each redundant controller channel
 * reports, and fills a CompareResultNode tree with the differences. A compare call opens one
 * cloned connection per channel, uploads each channel's pack list keyed by host name, and closes
 * those connections. It then reads the Distributed I/O layout from the device and the per-host
 * manifests inside Output\Manifest.dar. A one-, two- or three-channel pass walks the groups and
 * removes each matched host from the channel dictionaries, so whatever remains is reported as
 * unknown packs. The connection fields are static and so shared by every instance.
 */
using System;
using System.Xml;
using System.IO;
using java.util.zip;
using QuataTro.Automation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using QuataTro.Util.Compare;

namespace QuataTro.Util.Compare
{
    /// <summary>
    /// This class holds the information required to perform the Auto-Reconfiguration Comparision.
    /// </summary>
    public class AutoReConfigComparisionInfo
    {
        #region local variables
        ///<summary>
        ///Stores the Device information.
        /// </summary>
        private IControllerDevice m_Device;
        ///<summary>
        ///Stores the Device Connection information.
        /// </summary>
        private static List<IDeviceConnection> m_DevConnections;
        ///<summary>
        ///Stores the Current Device Connection information.
        /// </summary>
        private static IDeviceConnection m_CurrentDeviceConnection;
        ///<summary>
        ///Stores the Device Connection information.
        /// </summary>
        private static IDeviceConnection m_DevConnectionToUploadFile;
        /// <summary>
        /// Defines whether controller device build required or not
        /// </summary>
        public bool IsDeviceBuildRequired;
        #endregion

        /// <summary>
        /// Decompresses (inflates) the given source file into the destination file.
        /// </summary>
        [DllImport("GEUtilsW32.dll", EntryPoint = "UCLProcessFile")]
        private static extern int UCLProcessFile(string srcFile, string destFile, bool inflate, int blockSize);

        #region Methods
        /// <summary>
        /// Performs the auto-reconfiguration comparision.
        /// </summary>
        /// <param name="result">Differences result after comparision.</param>
        /// <param name="device">Device (from device comparision) on which 'auto-reconfiguration' comparision needs to be performed.</param>
        /// <param name="bShowAllInfo">'true' if user wants to get all the information of all processors. 'false' if User wants to just know what has been changed.</param>
        /// <param name="showSingleCntrlrDiffOnly">if true shows only diff of the specified controller (R by default)</param>
        /// <returns>True/false.Performs the comparision successfully if true.</returns>
        public bool CompareAutoReConfigInfo(CompareResultNode result, IControllerDevice device, bool bShowAllInfo, bool showSingleCntrlrDiffOnly)
        {
            // One dictionary per channel, each keyed by the pack host name the controller
            // reported. Channels that the redundancy mode does not use stay null. Each pass method
            // reads only the dictionaries its mode needs and removes the entries it matches, so
            // these objects are consumed by the comparison and are not reusable afterwards.
            Dictionary<string, IAcfgConfigPackInfo> channelR_PackNameWithInfoDict = null, channelS_PackNameWithInfoDict = null, channelT_PackNameWithInfoDict = null;
            Dictionary<string, IList<ConfigModuleDetail>> groupName_ModuleDetail_FromDistIO_Dict = null;
            Dictionary<string, ManifestModuleDetail> host_ModuleDetailDict = null;
            // Each flag comes from ConnectToController through GetPackInfosFromController and
            // reflects the connection, not the upload. A channel that connects but whose upload
            // fails stays true with an empty dictionary. Every manifest host then shows as not
            // present on that channel rather than as a connection failure.
            bool isRChannelConnected = false, isSChannelConnected = false, isTChannelConnected = false;
            // Kept in a field because InitializeConnections, ConnectToController, the manifest
            // readers, CompareProcessorBootBaseFirm and the passes all read m_Device instead of
            // taking it as a parameter. It must be assigned before any of them runs.
            m_Device = device;

            // The catch below only rethrows, so an exception from a connection, an upload, the
            // archive or a manifest reaches the caller unchanged. ClearConnections is then not
            // reached for that call.
            try
            {
                //make all the connections with controllers
                InitializeConnections();

                //Get the details from controller
                if (m_Device.Redundancy == ControllerRedundancy.Simplex)
                {
                    // Channel indices are 0 for R, 1 for S and 2 for T. The same index selects the
                    // address on the device's first network adapter and the clone in
                    // m_DevConnections, so both must line up channel by channel.
                    channelR_PackNameWithInfoDict = GetPackInfosFromController(0, out isRChannelConnected);
                }
                else if (m_Device.Redundancy == ControllerRedundancy.Duplex)
                {
                    channelR_PackNameWithInfoDict = GetPackInfosFromController(0, out isRChannelConnected);
                    // Channels are read one after another. A failure on R only sets its flag false
                    // and leaves its dictionary empty; S is still tried over its own connection.
                    channelS_PackNameWithInfoDict = GetPackInfosFromController(1, out isSChannelConnected);
                }
                else if (m_Device.Redundancy == ControllerRedundancy.TMR)
                {
                    channelR_PackNameWithInfoDict = GetPackInfosFromController(0, out isRChannelConnected);
                    channelS_PackNameWithInfoDict = GetPackInfosFromController(1, out isSChannelConnected);
                    // For TMR all three channels are read in R, S, T order. The result of one
                    // channel never stops the next.
                    channelT_PackNameWithInfoDict = GetPackInfosFromController(2, out isTChannelConnected);
                }

                // Connections are closed before any file work, so everything below uses only the
                // uploaded pack data. A clone whose address matches the connection that was
                // already open on the device before this call is left open.
                ClearConnections();

                //Distributed I/O - Group Name + Module Name + Hostname+ 3 channels info
                groupName_ModuleDetail_FromDistIO_Dict = CollectModuleUnderGroupFromDistributedIO();

                //key as host and value as manifest details
                host_ModuleDetailDict = new Dictionary<string, ManifestModuleDetail>();

                //Collect the manifest.xml details from manifest.dar file and holds the results in
                //a collection with key as hostname and value as manifest details
                if(!CollectManifestDetailsUnderHostName(ref host_ModuleDetailDict))
                    return false;

                //Determine whether device build required or not
                IsDeviceBuildRequired = GetDeviceBuildRequiredStatus(groupName_ModuleDetail_FromDistIO_Dict, host_ModuleDetailDict);

               
                //process the details and perform the comparision and show the compare information 
                //in the framework diff existing window
                if (m_Device.Redundancy == ControllerRedundancy.Simplex)
                {
                    // Only the one-channel pass receives showSingleCntrlrDiffOnly. The two- and
                    // three-channel passes always compare every channel their mode has.
                    PerformSimplexAutoConfigComparision(result, host_ModuleDetailDict, channelR_PackNameWithInfoDict, groupName_ModuleDetail_FromDistIO_Dict, isRChannelConnected, bShowAllInfo, showSingleCntrlrDiffOnly);
                }
                else if (m_Device.Redundancy == ControllerRedundancy.Duplex)
                {
                    // In the two-channel pass, hosts left in the R or S dictionary after matching
                    // are listed as unknown packs.
                    PerformDualAutoConfigComparision(result, host_ModuleDetailDict, channelR_PackNameWithInfoDict, channelS_PackNameWithInfoDict, groupName_ModuleDetail_FromDistIO_Dict, isRChannelConnected, isSChannelConnected, bShowAllInfo);
                }
                else if (m_Device.Redundancy == ControllerRedundancy.TMR)
                {
                    // The three-channel pass handles all three dictionaries. Its trailing
                    // unknown-pack section numbers packs continuously across R, S and T.
                    PerformTMRAutoConfigComparision(result, host_ModuleDetailDict, channelR_PackNameWithInfoDict, channelS_PackNameWithInfoDict, channelT_PackNameWithInfoDict, groupName_ModuleDetail_FromDistIO_Dict, isRChannelConnected, isSChannelConnected, isTChannelConnected, bShowAllInfo);
                }
                // True is returned whenever the manifest could be read. That includes a redundancy
                // value matching none of the three branches, in which case nothing is added to
                // result. A false return means Manifest.dar or its master manifest was missing or
                // unreadable, and IsDeviceBuildRequired then keeps its earlier value.
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This method is to determine whether device build required or not based on the group name and 
        /// hostnames in both distributed I/O and the hostnames in the device build manifest
        /// </summary>
        /// <param name="groupModuleDetailsFromDistIO">Module details from Distributed I/O</param>
        /// <param name="hostDetailsFromMasterManifest">Host name details from manifest.dar file</param>
        /// <returns>True if device build required or if mismatches found else false</returns>
        private bool GetDeviceBuildRequiredStatus(Dictionary<string, IList<ConfigModuleDetail>> groupModuleDetailsFromDistIO, Dictionary<string, ManifestModuleDetail> hostDetailsFromMasterManifest)
        {
            // Both sides are treated as plain sets of host names. The device side holds only hosts
            // of modules that support auto-reconfiguration; the other side holds every pack named
            // in the master manifest. Any name found on one side but not the other makes the
            // result true.
            StringCollection distIOHostNameColl = null;
            StringCollection hostNameColl = null;

            try
            {
                // StringCollection is used only for Add and Contains. Order and duplicates play no
                // part in the result.
                distIOHostNameColl = new StringCollection();
                hostNameColl = new StringCollection();

                //This block of codes is to collect the hostnames
                //which has ac,oc module
                foreach (string groupName in groupModuleDetailsFromDistIO.Keys)
                {
                    // A module's HostNames list holds every pack of the module in pack index
                    // order, so one module can contribute up to three names, one per channel.
                    IList<ConfigModuleDetail> moduleInfoColl = groupModuleDetailsFromDistIO[groupName];
                    foreach (ConfigModuleDetail moduleInfo in moduleInfoColl)
                    {
                        //Check auto config capability only for oc and ac modules
                        if (moduleInfo.SupportsAutoReconfig)
                        {
                            //Collect the host names
                            foreach (string hostName in moduleInfo.HostNames)
                            {
                                // Duplicate names are kept. They cannot change the outcome because
                                // only Contains is used on this collection below.
                                distIOHostNameColl.Add(hostName);
                            }
                        }
                    }
                }

                // The keys are already unique, because GetInformationFromManifest skips repeated
                // pack names before CollectManifestDetailsUnderHostName fills this dictionary.
                foreach (string hostName in hostDetailsFromMasterManifest.Keys)
                {
                    hostNameColl.Add(hostName);
                }

                //If both host details are nil then, auto config not required
                if ((distIOHostNameColl.Count == 0) && (hostNameColl.Count == 0))
                {
                    // Nothing configured for auto-reconfiguration and nothing in the manifest: no
                    // build is reported as needed.
                    return false;
                }

                //Iterate throug to check whether host names
                //are matching in both the collections
                foreach (string hostName in distIOHostNameColl)
                {
                   // Example: device hosts {A, B} against manifest hosts {A} returns true here on
                   // B. Device {A} against manifest {A, C} passes this loop and returns true in
                   // the next loop on C.
                   if(!hostNameColl.Contains(hostName))
                   {
                       return true;
                   }
                }

                // The reverse check catches hosts that are in the built manifest but are no longer
                // configured as auto-reconfigurable packs on the device.
                foreach (string hostName in hostNameColl)
                {
                    if (!distIOHostNameColl.Contains(hostName))
                    {
                        return true;
                    }
                }

                //no mismatch found
                return false;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This method performs the comparision of auto configuration between a particular controller and a device manifest
        /// </summary>
        /// <param name="result">Differences result after comparision.</param>
        /// <param name="device">Device on which the comparision needs to be performed.</param>
        /// <param name="channelType">Controller channel index [0 - R, 1 - S, 2 - T]</param>
        /// <param name="bShowAllInfo">shows all the fields if true false only diff fields</param>
        /// <param name="showSingleCntrlrDiffOnly">if true shows only diff of the specified controller (R by default)</param>
        /// <returns>true if comparison successful</returns>
        public bool CompareAutoConfigWithSingleCtrl(CompareResultNode result, IControllerDevice device, int channelType, bool bShowAllInfo, bool showSingleCntrlrDiffOnly)
        {
            // Although named for channel R, this dictionary holds whichever channel channelType
            // selects. The one-channel pass always shows it in the R column.
            Dictionary<string, IAcfgConfigPackInfo> channelR_PackNameWithInfoDict = null;
            Dictionary<string, IList<ConfigModuleDetail>> groupName_ModuleDetail_FromDistIO_Dict = null;
            Dictionary<string, ManifestModuleDetail> host_ModuleDetailDict = null;
            // ConnectToController sets this for the chosen channel. It decides whether the R cells
            // carry data or the connection-failure text.
            bool isRChannelConnected = false;
            // Must be set before InitializeConnections, which clones this device's own connection
            // for every channel even though only one is used here.
            m_Device = device;

            try
            {
                //make all the connections with controllers
                InitializeConnections();

                //Get the details from controller
                channelR_PackNameWithInfoDict = GetPackInfosFromController(channelType, out isRChannelConnected);

                // Connections are closed before the manifest is read, so a failure to find
                // Manifest.dar returns false without leaving the clones open.
                ClearConnections();

                //Distributed I/O - Group Name + Module Name + Hostname+ 3 channels info
                groupName_ModuleDetail_FromDistIO_Dict = CollectModuleUnderGroupFromDistributedIO();

                //key as host and value as manifest details
                host_ModuleDetailDict = new Dictionary<string, ManifestModuleDetail>();

                //Collect the manifest.xml details from manifest.dar file and holds the results in
                //a collection with key as hostname and value as manifest details
                if(!CollectManifestDetailsUnderHostName(ref host_ModuleDetailDict))
                    return false; // Error accessing manifest.dar file

                // The build-required check does not depend on channelType. It looks only at the
                // device layout and the manifest, so it gives the same answer as in
                // CompareAutoReConfigInfo.
                IsDeviceBuildRequired = GetDeviceBuildRequiredStatus(groupName_ModuleDetail_FromDistIO_Dict, host_ModuleDetailDict);

                //process the details and perform the comparision and show the compare information 
                //in the framework diff existing window
                PerformSimplexAutoConfigComparision(result, host_ModuleDetailDict, channelR_PackNameWithInfoDict,
                groupName_ModuleDetail_FromDistIO_Dict, isRChannelConnected, bShowAllInfo, showSingleCntrlrDiffOnly);

                // If showSingleCntrlrDiffOnly is false on a Duplex or TMR device, the processor
                // file rows still get S (and for TMR, T) cells. Because the one-channel pass hands
                // null and false for those channels, the cells show the connection-failure text
                // and mark the rows modified.
                return true;

            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// This method inform user that no difference found if major/minor or modified node not found in auto re-config node
        /// </summary>
        /// <param name="result">Result node from framework</param>
        public void AddNoDiffFoundMsgToComparisionResult(CompareResultNode result)
        {
            // Appends a single Equal, NoDiff node with fixed resource text. It does not inspect
            // result's existing children, so deciding that nothing differed is left to the caller.
            CompareResultNode noDiffFoundNode = new CompareResultNode(UtilResources.AutoReconfigDiffNoDiffFoundNodeText, CompareResult.Equal, CompareLevel.NoDiff, true);
            result.Differences.Add(noDiffFoundNode);
        }

        /// <summary>
        /// Collects the manifest.xml details from manifest.dar file and holds the results in
        /// a collection with key as hostname and value as manifest details
        /// </summary>
        /// <param name="host_ModuleDetailDict">key as host and value as manifest details</param>
        /// <returns>true if manifest.dar file exists and processing is done; else false</returns>
        private bool CollectManifestDetailsUnderHostName(ref Dictionary<string, ManifestModuleDetail> host_ModuleDetailDict)
        {
            //Unzip manifest.dar file to temporary folder
            StringCollection manifestFilesInManifestdar = new StringCollection();
            // Only a path is taken here. UnZipManifestDar deletes any file at that path and
            // creates the directory. Both false returns and the normal end of this method delete
            // the directory again.
            string tempDirectory = FileUtils.GetTempFileName();
            // Fails when Output\Manifest.dar is absent, when the extracted archive has no
            // manifest-master.xml at its top level, or when reading the master manifest throws.
            if (!ExtractDetailsFromMasterManifest(tempDirectory, ref manifestFilesInManifestdar))
            {
                FileUtils.DeleteReadonlyDirectory(tempDirectory);
                return false;
            }

            if (manifestFilesInManifestdar == null)
            {
                FileUtils.DeleteReadonlyDirectory(tempDirectory);
                return false;
            }

            
            //Collect the processor details from the manifest.xml files for all the host available
            foreach (string hostName in manifestFilesInManifestdar)
            {
                // One ManifestModuleDetail per pack name in the master manifest. It is filled from
                // that pack's own manifest file and from the Distributed I/O pack whose host name
                // matches.
                ManifestModuleDetail obj = new ManifestModuleDetail();
                // Example: for pack name X1 the file read is manifest-X1.xml directly inside the
                // extraction directory.
                string xmlPath = tempDirectory + "\\" + "manifest-"+ hostName + ".xml";
                List<Dictionary<string,string>> processorInfoCollFromXml = new List<Dictionary<string, string>>();
                string activeModuleType = null;
                // A pack manifest that is missing or malformed does not stop the loop. The flag is
                // set, the processor list stays empty, and each pass shows an error node for that
                // host instead of comparing it.
                try
                {
                    processorInfoCollFromXml = GetProcessorsDetailsFromManifest(xmlPath, out activeModuleType);
                }
                catch
                {
                    obj.ManifestFileReadFailed = true;
                }

                // The array is sized from the parsed entries, so a failed read gives a zero-length
                // array rather than null. The processor loops in the passes can therefore use
                // Length without a null test.
                obj.ProcessorName = new ProcessorManifestDetail[processorInfoCollFromXml.Count];
                int index = 0;
                foreach (Dictionary<string, string> processorInfoColl in processorInfoCollFromXml)
                {
                    ProcessorManifestDetail innerObj = new ProcessorManifestDetail();
                    // Module, Processor, Base and Firm must be present on every Entry. A missing
                    // one throws KeyNotFoundException here, outside the try above, which ends the
                    // whole collection and leaves the temporary directory in place.
                    innerObj.Module = processorInfoColl["Module"];
                    innerObj.Processor = processorInfoColl["Processor"];
                    // Boot is optional. An absent Boot becomes an empty string, which is then
                    // compared like any other value against the controller's boot file name for
                    // that module.
                    if (processorInfoColl.ContainsKey("Boot"))
                    {
                        innerObj.Boot = processorInfoColl["Boot"];
                    }
                    else
                    {
                        innerObj.Boot = string.Empty;
                    }
                    innerObj.Base = processorInfoColl["Base"];
                    innerObj.Firm = processorInfoColl["Firm"];
                    obj.ProcessorName[index] = innerObj;
                    index++;
                }
                // The PackManifest Module attribute. The passes use it to label each entry either
                // as the selected hardware form or as one of the available forms.
                obj.ActiveModuleType = activeModuleType;

                //Distributed I/O - retriving an AC or oc module with hostname and channel type
                foreach (ILanModule lanModule in m_Device.DistributedIO.LanModules)
                {
                    // A pack's position in IoPacks gives its channel: 0 is R, 1 is S, 2 is T. A
                    // match at any other position leaves ChannelType unset while still filling the
                    // revisions.
                    int totalOcInGroup = lanModule.IoPacks.Length;
                    for (int halfOcIndex = 0; halfOcIndex < totalOcInGroup; halfOcIndex++)
                    {
                        string locHostname = lanModule.IoPacks[halfOcIndex].HostName;
                        if (locHostname == hostName)
                        {
                            // ParamRev comes from the LAN module, so every pack of one module gets
                            // the same parameter revision. AppRev below can differ per pack when
                            // the module has no variable I/O.
                            obj.ParamRev = GetParamRevOfPack(lanModule);
                            if (halfOcIndex == 0)
                            {
                                obj.ChannelType = "Channel R";
                            }
                            else if (halfOcIndex == 1)
                            {
                                obj.ChannelType = "Channel S";
                            }
                            else if (halfOcIndex == 2)
                            {
                                obj.ChannelType = "Channel T";

                            }
                            //AppRev
                            obj.AppRev = this.GetAppRevOfPack(lanModule, halfOcIndex);
                            // Stops only the pack loop. The outer loop still scans later LAN
                            // modules, so if another module has a pack with the same host name,
                            // its channel and revisions replace these.
                            break;
                        }
                    }
                }
                
                //Collect the results in dictionary with key as hostname and value the result
                obj.HostName = hostName;
                // Pack names arrive de-duplicated from GetInformationFromManifest, and the
                // dictionary is new for each call, so Add does not meet an existing key.
                host_ModuleDetailDict.Add(hostName, obj);
            }
            // The extraction directory is removed only after every pack manifest has been read.
            FileUtils.DeleteReadonlyDirectory(tempDirectory);
            return true;
        }

        /// <summary>
        /// Collects the module details from distributed I/O and process the results
        /// </summary>
        /// <returns>Dictionary key as group name and value as module details (module name, hostname ...)</returns>
        private Dictionary<string, IList<ConfigModuleDetail>> CollectModuleUnderGroupFromDistributedIO()
        {
            // Maps each GroupName to its modules, in the order the device lists them. The passes
            // later emit result nodes in this dictionary's enumeration order.
            Dictionary<string, IList<ConfigModuleDetail>> groupName_ModuleDetail_FromDistIO_Dict = new Dictionary<string, IList<ConfigModuleDetail>>();

            try
            {
                foreach (ILanModule module in m_Device.DistributedIO.LanModules)
                {
                    string groupName = module.GroupName;
                    int totalOcInGroup = module.IoPacks.Length;

                    // One detail per LAN module. Its HostNames list is filled in pack index order,
                    // so a host's position matches the channel that
                    // CollectManifestDetailsUnderHostName derives from the same index.
                    ConfigModuleDetail configModule = new ConfigModuleDetail();
                    for (int halfOcIndex = 0; halfOcIndex < totalOcInGroup; halfOcIndex++)
                    {
                        configModule.HostNames.Add(module.IoPacks[halfOcIndex].HostName);
                    }
                    configModule.ModuleName = module.DisplayName;
                    // This flag splits modules in every pass: supported ones are compared host by
                    // host, the others get a fixed not-supported node.
                    configModule.SupportsAutoReconfig = module.ModuleSupportsAutoConfig;

                    // The first module of a group creates the group's list, and later modules with
                    // the same GroupName are appended to it. A group therefore appears once
                    // however many modules it has.
                    if (groupName_ModuleDetail_FromDistIO_Dict.ContainsKey(groupName))
                    {
                        IList<ConfigModuleDetail> moduleDetail = groupName_ModuleDetail_FromDistIO_Dict[module.GroupName];
                        moduleDetail.Add(configModule);
                    }
                    else
                    {
                        IList<ConfigModuleDetail> moduleDetail = new List<ConfigModuleDetail>();
                        moduleDetail.Add(configModule);
                        groupName_ModuleDetail_FromDistIO_Dict.Add(groupName, moduleDetail);
                    }
                }
                return groupName_ModuleDetail_FromDistIO_Dict;
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Extracts details from master manifest.xml.
        /// </summary>
        /// <param name="tempDirName"></param>
        /// <param name="manifestFilesInManifestdar"></param>
        /// <returns>True for file exists and processing done; else false.</returns>
        private bool ExtractDetailsFromMasterManifest(string tempDirName, ref StringCollection manifestFilesInManifestdar)
        {
            // The archive is expected in an Output folder under the device's WorkingDirectory.
            // Only its existence is checked before extraction.
            string deviceManifestPath = m_Device.WorkingDirectory + "\\Output" + "\\Manifest.dar";
            if (File.Exists(deviceManifestPath))
            {
                // Extraction errors are not caught in this method. UnZipManifestDar wraps them in
                // its read-error exception, and that exception reaches the public caller.
                UnZipManifestDar(deviceManifestPath, tempDirName);
            }
            else
            {
                return false;
            }

            try
            {
                // The master manifest is expected at the top level of the extracted archive. Its
                // absence is reported as false, the same as a missing archive.
                string filePath = tempDirName + "\\manifest-master.xml";
                if (File.Exists(filePath))
                {
                    // Fills the list with the master manifest's pack names. Any exception while
                    // decompressing or parsing becomes the false return in the catch below.
                    GetInformationFromManifest(filePath, ref manifestFilesInManifestdar);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Connects to one channel and uploads its pack list, returning it keyed by HostName. The
        /// dictionary is empty when the connection or the upload fails, and the out flag reports
        /// only the connection. A fresh dictionary is built per call because the passes remove
        /// matched hosts from it.
        /// </summary>
        private Dictionary<string, IAcfgConfigPackInfo> GetPackInfosFromController(int channel, out bool isChannelConnected)
        {
            Dictionary<string, IAcfgConfigPackInfo> channelPackNameWithInfoDict = new Dictionary<string, IAcfgConfigPackInfo>();

            //Upload the file from controller
            uint configRev, configSize;
            IAcfgConfigPackInfo[] acfgConfigPackInfo = null;
            bool isChannelUploaded = false;

            //Check for connection and upload
            isChannelConnected = ConnectToController(channel);
            // No upload is tried on a channel that did not connect. isChannelUploaded then stays
            // false and the method returns the empty dictionary.
            if (isChannelConnected)
            {
                isChannelUploaded = UploadPackInfosFromController(out configRev, out configSize, out acfgConfigPackInfo);
            }

            // Return empty ACFG is not able to upload ACFG file
            if (isChannelUploaded && acfgConfigPackInfo != null && acfgConfigPackInfo.Length > 0)
            {
                foreach (IAcfgConfigPackInfo packInfo in acfgConfigPackInfo)
                {
                    string hostName = packInfo.HostName;
                    // Two packs reporting the same HostName make Add throw ArgumentException. It
                    // is not caught here, so it ends the whole comparison before ClearConnections
                    // runs.
                    channelPackNameWithInfoDict.Add(hostName, packInfo);
                }
            }
            return channelPackNameWithInfoDict;
        }

        /// <summary>
        /// Connects to the controller for the given ChannelType.
        /// </summary>
        /// <param name="ChannelType">Controller ChannelType Index</param>
        private bool ConnectToController(int ChannelType)
        {
            try
            {
                // The channel index selects one address on the device's first network adapter. The
                // same index must also exist in m_DevConnections.
                string strDeviceIP = m_Device.NetworkAdapters[0].GetIPAddress(ChannelType).ToString();
                // If the device's own connection is open and already points at this channel's
                // address, it is reused. Otherwise the channel's clone from InitializeConnections
                // is connected. Addresses are compared as their text forms.
                if (!m_Device.DeviceConnection.IsConnected || m_Device.DeviceConnection.IPAddress.ToString() != strDeviceIP)
                {
                    // An index past the end of m_DevConnections throws inside this try and ends as
                    // a false return. That channel is then treated as not connected rather than
                    // failing the compare.
                    m_DevConnectionToUploadFile = m_DevConnections[ChannelType];
                    m_DevConnectionToUploadFile.Cmd.Connect();
                }
                else
                {
                    // Reusing the device's open connection avoids a second connection to the same
                    // address. ClearConnections later skips closing a clone whose address matches
                    // the connection recorded as current.
                    m_DevConnectionToUploadFile = m_Device.DeviceConnection;
                }
            }
            catch
            {
                // Every failure, whether a bad index, a missing address or a refused connect, is
                // reported only as false; the exception itself is not kept.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Upload ICA configuration file from the controller.
        /// </summary>
        private bool UploadPackInfosFromController(out uint Rev, out uint Size, out IAcfgConfigPackInfo[] packInfos)
        {
            ICommandReturn commandReturn = null;
            // GetAcfgConfig runs on whichever connection ConnectToController selected last. The
            // call must therefore follow a successful ConnectToController for the same channel.
            commandReturn = m_DevConnectionToUploadFile.Cmd.GetAcfgConfig(out Rev, out Size, out packInfos);
            // Only the command's OK flag decides the result. On false the out values are whatever
            // GetAcfgConfig left, and GetPackInfosFromController ignores the pack array in that
            // case.
            if (!commandReturn.OK)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get the processor type from the hardware form file for the given platform of the pack
        /// </summary>
        /// <param name="packName"></param>
        /// <param name="moduleEndWith"></param>
        /// <returns></returns>
        private string GetProcessorTypeFromHardwareForm(string packName, string moduleEndWith)
        {
            // Finds the LAN module that owns a pack whose HostName equals packName and returns
            // that module's hardware form keyed by moduleEndWith. When no pack matches, the fixed
            // text Unknown is returned.
            IList lanModulesInDist = m_Device.DistributedIO.LanModules;
            for (int moduleIndex = 0; moduleIndex < lanModulesInDist.Count; moduleIndex++)
            {
                ILanModule lanModule = lanModulesInDist[moduleIndex] as ILanModule;
                int totalOcInGroup = lanModule.IoPacks.Length;
                for (int halfOcIndex = 0; halfOcIndex < totalOcInGroup; halfOcIndex++)
                {
                    // The match is exact and case-sensitive through string.Equals, and the first
                    // matching module wins.
                    if (packName.Equals(lanModule.IoPacks[halfOcIndex].HostName))
                    {
                        // The lookup uses the module's AvailableHardwareForms keyed by
                        // moduleEndWith, so the caller must pass a key that module defines.
                        return lanModule.AvailableHardwareForms[moduleEndWith].ProcessorType;
                    }
                }
            }
            return "Unknown";
        }

        /// <summary>
        /// establishes the device connection and writes the same in memory.
        /// </summary>
        private void InitializeConnections()
        {
            // When the device is already connected, that connection is recorded both as the one
            // ClearConnections must keep open and as the default connection for uploads.
            if (m_Device.DeviceConnection != null && m_Device.DeviceConnection.IsConnected)
            {
                m_CurrentDeviceConnection = m_Device.DeviceConnection;
                m_DevConnectionToUploadFile = m_Device.DeviceConnection;
            }

            // Connect to each interface
            m_DevConnections = new List<IDeviceConnection>();

            // One clone is made per step up to the integer value of the Redundancy enum. The loop
            // index is the channel index that ConnectToController later uses, so the list needs an
            // entry for every channel a pass will request.
            for (int i = 0; i < (int)m_Device.Redundancy; i++)
            {
                // Requires DeviceConnection to be non-null and cloneable whenever this loop runs.
                // Each clone differs from the device's connection only in its channel address and
                // device name, and is connected later by ConnectToController.
                IDeviceConnection devConnection = ((ICloneable)m_Device.DeviceConnection).Clone() as IDeviceConnection;
                devConnection.IPAddress = m_Device.NetworkAdapters[0].GetIPAddress(i);
                devConnection.DeviceName = m_Device.Name;
                m_DevConnections.Add(devConnection);
            }

        }

        /// <summary>
        /// clears the device connection
        /// </summary>
        private void ClearConnections()
        {
            // Closes and disposes every clone except one whose address text matches the connection
            // that was open before the compare, then empties the list.
            foreach (IDeviceConnection conn in m_DevConnections)
            {
                if (conn != null)
                {
                    // Uploads/download do not disconnect with the active device
                    bool isSameConnection = false;

                    // Without a connection recorded by InitializeConnections, or with a null
                    // address on either side, isSameConnection stays false and the clone is
                    // closed.
                    if (m_CurrentDeviceConnection != null &&
                        m_CurrentDeviceConnection.IPAddress != null
                        && conn.IPAddress != null)
                    {
                        // Addresses are compared as strings, so two IPAddress objects printing the
                        // same dotted form count as the same connection.
                        if (m_CurrentDeviceConnection.IPAddress.ToString() == conn.IPAddress.ToString())
                        {
                            isSameConnection = true;
                        }
                    }
                    if (false == isSameConnection)
                    {
                        // Each clone is disconnected before it is disposed.
                        conn.Disconnect();
                        conn.Dispose();
                    }
                }
            }
            // After clearing, ConnectToController finds no clones until InitializeConnections
            // builds the list again for the next compare.
            m_DevConnections.Clear();
        }

        /// <summary>
        /// Gets the param revision of the pack from particular module.
        /// </summary>
        /// <param name="Module">Module</param>
        /// <returns>Param revision of the pack.</returns>
        private string GetParamRevOfPack(ILanModule Module)
        {
            // Builds the same text shape that CompareParamRevsOfPacks builds from controller data,
            // so the two can be compared as plain strings.
            string revOfPack = "PARAM-";
            //Strip off the param revision from the module and display it
            revOfPack += Module.ConfigCompatCode.ToString("00");
            revOfPack += '.';
            revOfPack += Module.ConfigTimeStamp.Seconds.ToString("X8");
            return revOfPack;
        }

        /// <summary>
        /// Gets the application revision of the pack from particular module.
        /// </summary>
        /// <param name="module">Module</param>
        /// <param name="packIndex">Index of the I/O pack in the module</param>
        /// <returns>Application revision of the pack.</returns>
        private string GetAppRevOfPack(ILanModule module, int packIndex)
        {
            string appRev = "APP-";
            string strAppRev = string.Empty;
            try
            {
                // A module with variable I/O uses one timestamp for all its packs, so packIndex
                // plays no part on this path.
                if (module.ContainsVariableIo)
                {
                    strAppRev = module.VariableIOClass1TimeStamp.Seconds.ToString("X8");
                }
                else
                {
                    // Only the Factory exchange supplies the timestamp. If a pack lists several
                    // Factory entries, the last one read wins.
                    foreach (IIoNetExchangeVersion ioNetExchange in module.IoPacks[packIndex].IoNetExchangeVersions)
                    {
                        IoNetExchangeTypes ioNetExchangeType = ioNetExchange.IoNetExchangeType;

                        //the ioNetExchangeType seems to be enumerated in the unexpected order like 2,3,4,1
                        //so checking ioNetExchangeType to find the type as this factory contains the interface configuration
                        if (ioNetExchangeType == IoNetExchangeTypes.Factory)
                        {
                            strAppRev = ioNetExchange.IoTimeStamp.Seconds.ToString("X8");
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            // Example: seconds 0x1234 give APP-00001234. That matches the controller form built in
            // CompareAppRevsOfPacks from ConfigMajorRev in eight hex digits.
            appRev += strAppRev;
            // When no timestamp was found, the result is an empty string instead of a bare APP-
            // prefix. A controller value always starts with APP-, so such a pack shows its
            // application revision as modified.
            if (strAppRev.Length == 0)
            {
                appRev = string.Empty;
            }
            return appRev;
        }

        /// <summary>
        /// Perform auto-configuration for TMR.
        /// </summary>
        /// <param name="result">Difference result after comparision.</param>
        /// <param name="host_ModuleDetailDict">Module detail at host.</param>
        /// <param name="channelR_HostWithAcfgPackInfoDict">channelR with acfg info.</param>
        /// <param name="channelS_HostWithAcfgPackInfoDict">channelS with acfg info.</param>
        /// <param name="channelT_HostWithAcfgPackInfoDict">channelT with acfg info.</param>
        /// <param name="groupName_ModuleDetail_FromDistIO_Dict">Distributed IO with Acfg Info.</param>
        /// <param name="isRChannelConnected">Channel R is connected or not.</param>
        /// <param name="isSChannelConnected">Channel S is connected or not.</param>
        /// <param name="isTChannelConnected">Channel T is connected or not.</param>
        /// <param name="bShowAllInfo">'true' if user wants to get all the information of all processors. 'false' if User wants to just know what has been changed.</param>
        private void PerformTMRAutoConfigComparision(CompareResultNode result, Dictionary<string, ManifestModuleDetail> host_ModuleDetailDict,
            Dictionary<string, IAcfgConfigPackInfo> channelR_HostWithAcfgPackInfoDict, Dictionary<string, IAcfgConfigPackInfo> channelS_HostWithAcfgPackInfoDict,
            Dictionary<string, IAcfgConfigPackInfo> channelT_HostWithAcfgPackInfoDict, Dictionary<string, IList<ConfigModuleDetail>> groupName_ModuleDetail_FromDistIO_Dict,
            bool isRChannelConnected, bool isSChannelConnected, bool isTChannelConnected, bool bShowAllInfo)
        {

            // Variables
            ManifestModuleDetail localManifestObj = null;
            // These hold the current host's entry from each channel dictionary. They are reset to
            // null per host and stay null when a channel lacks the host, and the processor rows
            // depend on that.
            IAcfgConfigPackInfo cntrlrChannelRManifestObj = null;
            IAcfgConfigPackInfo cntrlrChannelSManifestObj = null;
            IAcfgConfigPackInfo cntrlrChannelTManifestObj = null;
            // The tree built here runs, from the top, group node, module node
            // (newProcessorInfo_dueToGroup), and channel node labelled with the pack's channel
            // (pack_Node_Parent). Under the channel node come the hardware-form rows, then the
            // parameter and application revision rows.
            CompareResultNode pack_Node_Group = null;
            CompareResultNode pack_Node_Parent = null;
            CompareResultNode newProcessorInfo_dueToIo = null;
            CompareResultNode newProcessorInfo_dueToCntrlr = null;
            // Statuses start Equal for each host and only move to Modified within that host. One
            // differing channel therefore marks the whole row.
            CompareResult status_Param = CompareResult.Equal;
            CompareResult status_App = CompareResult.Equal;
            // These strings are the cells of the two revision rows: the local value first, then
            // one per channel. A channel cell holds a revision, the equal text, the not-present
            // text or the connection-failure text.
            string paramRevLocal = string.Empty;
            string paramRevChannelR = string.Empty;
            string paramRevChannelS = string.Empty;
            string paramRevChannelT = string.Empty;
            string appRevLocal = string.Empty;
            string appRevChannelR = string.Empty;
            string appRevChannelS = string.Empty;
            string appRevChannelT = string.Empty;

            try
            {
                // Despite its name, this flag decides whether a module node is published. It is
                // set whenever a host produced something worth showing.
                bool isFoundPackOtherThanDualOrTmr;
                bool isRChannelPackFound, isSChannelPackFound, isTChannelPackFound;
                IList<ConfigModuleDetail> moduleListUnderGroup;
                bool packHavingAutoReconfig;
                string channelType;
                int processorEntryCount;
                int processorCount;
                CompareResultNode newProcessorInfo_dueToGroup;
                CompareResultNode processorInfoNode;

                //Iterate through the module collection to retrive the details of host
                foreach (string groupName in groupName_ModuleDetail_FromDistIO_Dict.Keys) //get the group index like 1,2 etc...
                {
                    isFoundPackOtherThanDualOrTmr = false;//Used as force fully display window css I/O controller node if some model error occured.
                    isRChannelPackFound = false;
                    isSChannelPackFound = false;
                    isTChannelPackFound = false;
                    //Created the differences results node for base, boot and firmware
                    pack_Node_Group = new CompareResultNode(groupName, CompareResult.Equal, CompareLevel.NoDiff, true);
                    moduleListUnderGroup = groupName_ModuleDetail_FromDistIO_Dict[groupName]; //Collect the module under a group

                    //for base, boot and firmware
                    foreach (ConfigModuleDetail module in moduleListUnderGroup)
                    {
                        // Modules without auto-reconfiguration support skip the comparison. They
                        // get a fixed not-supported node in the else branch in every mode.
                        if (module.SupportsAutoReconfig)
                        {
                            //when module is like DualCntrlrl, TMRCntrlr
                            packHavingAutoReconfig = false;
                            isFoundPackOtherThanDualOrTmr = false;
                            pack_Node_Parent = null;
                            // One node per module. Its children are the per-host channel nodes
                            // built below, and it is published only if at least one was added.
                            newProcessorInfo_dueToGroup = new CompareResultNode(module.ModuleName, CompareResult.Equal, CompareLevel.NoDiff, false);

                            // HostNames is in pack index order, so for a TMR module this normally
                            // visits the R, S and T packs of the same module in turn, each
                            // compared against all three controllers.
                            foreach (string eachHost in module.HostNames) //collect the host of the above module
                            {
                                // Every channel cell starts as connection-failure text. A path
                                // that sets nothing still shows that text rather than a previous
                                // host's values.
                                paramRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                paramRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                paramRevChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                cntrlrChannelRManifestObj = null;
                                cntrlrChannelSManifestObj = null;
                                cntrlrChannelTManifestObj = null;
                                // These per-host flags are cleared here. Otherwise the found flags
                                // and controller objects from the previous host would feed this
                                // host's processor rows.
                                packHavingAutoReconfig = false;
                                pack_Node_Parent = null;
                                isRChannelPackFound = false;
                                isSChannelPackFound = false;
                                isTChannelPackFound = false;

                                //initially set status to be false
                                status_Param = CompareResult.Equal;
                                status_App = CompareResult.Equal;

                                //check wheather the host is there
                                if (host_ModuleDetailDict.ContainsKey(eachHost))
                                {
                                    // A host from the device layout that is missing from the
                                    // master manifest is skipped entirely, and no node is added
                                    // for it.
                                    localManifestObj = host_ModuleDetailDict[eachHost]; //collect the host index from manifest

                                    //Whenever manifest file read successfully it moves on, otherwise it just shows already got error message.
                                    if (!localManifestObj.ManifestFileReadFailed)
                                    {
                                        // The local revisions come from the manifest detail, which
                                        // took them from the device's LAN module and pack, not
                                        // from the pack manifest file.
                                        paramRevLocal = localManifestObj.ParamRev;
                                        appRevLocal = localManifestObj.AppRev;

                                        //the local manifest is compared with the Ic file collected from controller and 
                                        //found out the param and app revision by comparing it
                                        if (isRChannelConnected)
                                        {
                                            // Connected but not yet looked up: not-present is the
                                            // default until the host is found in this channel's
                                            // upload.
                                            paramRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            appRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            if (channelR_HostWithAcfgPackInfoDict.ContainsKey(eachHost))
                                            {
                                                cntrlrChannelRManifestObj = channelR_HostWithAcfgPackInfoDict[eachHost];
                                                // These calls reset the local strings from the
                                                // manifest detail and format the controller strings
                                                // in the same PARAM- and APP- forms, so the tests
                                                // below are plain string equality.
                                                CompareParamRevsOfPacks(localManifestObj, cntrlrChannelRManifestObj, ref paramRevLocal, ref paramRevChannelR, isRChannelConnected);
                                                CompareAppRevsOfPacks(localManifestObj, cntrlrChannelRManifestObj, ref appRevLocal, ref appRevChannelR, isRChannelConnected);
                                                // With bShowAllInfo, the parameter row is forced on
                                                // even when everything is equal. Without it, the row
                                                // appears only when some channel's parameter
                                                // revision differs.
                                                if (bShowAllInfo)
                                                {
                                                    //flag for not forming the above module result as no modified status
                                                    //set to true as user wants to see entire list of information
                                                    if (paramRevLocal != paramRevChannelR)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        // An equal channel shows the equal text in its own
                                                        // cell, while the local cell keeps the actual
                                                        // revision.
                                                        paramRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelR)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                    packHavingAutoReconfig = true;
                                                }
                                                else
                                                {
                                                    if (paramRevLocal != paramRevChannelR)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                        packHavingAutoReconfig = true;
                                                    }
                                                    else
                                                    {
                                                        paramRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    // In diff-only mode an application difference sets
                                                    // only the visibility flag, not
                                                    // packHavingAutoReconfig. Whether the application
                                                    // row appears is decided by status_App.
                                                    if (appRevLocal != appRevChannelR)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }
                                                }
                                                // Removing the matched host lets the trailing
                                                // unknown-pack section treat whatever remains in
                                                // this dictionary as packs the manifest does not
                                                // know.
                                                channelR_HostWithAcfgPackInfoDict.Remove(eachHost);
                                                isRChannelPackFound = true;
                                            }
                                            else
                                            {
                                                // The controller answered but has no pack with this
                                                // host name. Both cells show not-present and both
                                                // rows count as modified, so they appear in every
                                                // mode.
                                                paramRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                appRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                packHavingAutoReconfig = true;
                                                status_Param = CompareResult.Modified;
                                                status_App = CompareResult.Modified;
                                            }
                                        }
                                        else
                                        {
                                            // Channel not connected: both cells show connection
                                            // failure and both rows are modified, so they appear
                                            // even in diff-only mode.
                                            paramRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            appRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                            packHavingAutoReconfig = true;
                                            status_Param = CompareResult.Modified;
                                            status_App = CompareResult.Modified;
                                        }

                                        // Channel S repeats the R steps on its own dictionary.
                                        // Statuses carry over from R, so an R difference is not
                                        // undone by an equal S.
                                        if (isSChannelConnected)
                                        {
                                            paramRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            appRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            if (channelS_HostWithAcfgPackInfoDict.ContainsKey(eachHost))
                                            {
                                                cntrlrChannelSManifestObj = channelS_HostWithAcfgPackInfoDict[eachHost];
                                                CompareParamRevsOfPacks(localManifestObj, cntrlrChannelSManifestObj, ref paramRevLocal, ref paramRevChannelS, isSChannelConnected);
                                                CompareAppRevsOfPacks(localManifestObj, cntrlrChannelSManifestObj, ref appRevLocal, ref appRevChannelS, isSChannelConnected);
                                                if (bShowAllInfo)
                                                {
                                                    //flag for not forming the above module result as no modified status
                                                    //set to true as user wants to see entire list of information
                                                    if (paramRevLocal != paramRevChannelS)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        paramRevChannelS = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelS)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelS = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }
                                                    isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                    packHavingAutoReconfig = true;
                                                }
                                                else
                                                {
                                                    if (paramRevLocal != paramRevChannelS)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                        packHavingAutoReconfig = true;
                                                    }
                                                    else
                                                    {
                                                        paramRevChannelS = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelS)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelS = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }
                                                }
                                                isSChannelPackFound = true;
                                                channelS_HostWithAcfgPackInfoDict.Remove(eachHost);
                                            }
                                            else
                                            {
                                                paramRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                appRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                packHavingAutoReconfig = true;
                                                status_Param = CompareResult.Modified;
                                                status_App = CompareResult.Modified;
                                            }
                                        }
                                        else
                                        {
                                            paramRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            appRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                            packHavingAutoReconfig = true;
                                            status_Param = CompareResult.Modified;
                                            status_App = CompareResult.Modified;
                                        }

                                        // Channel T repeats the same steps. After this block each
                                        // status is Modified if any of the three channels
                                        // differed, was absent or was unreachable.
                                        if (isTChannelConnected)
                                        {
                                            paramRevChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            appRevChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            if (channelT_HostWithAcfgPackInfoDict.ContainsKey(eachHost))
                                            {
                                                cntrlrChannelTManifestObj = channelT_HostWithAcfgPackInfoDict[eachHost];
                                                CompareParamRevsOfPacks(localManifestObj, cntrlrChannelTManifestObj, ref paramRevLocal, ref paramRevChannelT, isTChannelConnected);
                                                CompareAppRevsOfPacks(localManifestObj, cntrlrChannelTManifestObj, ref appRevLocal, ref appRevChannelT, isTChannelConnected);
                                                if (bShowAllInfo)
                                                {
                                                    //flag for not forming the above module result as no modified status
                                                    //set to true as user wants to see entire list of information
                                                    if (paramRevLocal != paramRevChannelT)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        paramRevChannelT = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelT)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelT = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }
                                                    isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                    packHavingAutoReconfig = true;
                                                }
                                                else
                                                {
                                                    if (paramRevLocal != paramRevChannelT)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                        packHavingAutoReconfig = true;
                                                    }
                                                    else
                                                    {
                                                        paramRevChannelT = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelT)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelT = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }
                                                }
                                                isTChannelPackFound = true;
                                                channelT_HostWithAcfgPackInfoDict.Remove(eachHost);
                                            }
                                            else
                                            {
                                                paramRevChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                appRevChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                packHavingAutoReconfig = true;
                                                status_Param = CompareResult.Modified;
                                                status_App = CompareResult.Modified;
                                            }
                                        }
                                        else
                                        {
                                            paramRevChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            appRevChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                            packHavingAutoReconfig = true;
                                            status_Param = CompareResult.Modified;
                                            status_App = CompareResult.Modified;
                                        }

                                        //Perform comparision and create the result node
                                        if (packHavingAutoReconfig)
                                        {
                                            // If no channel set the flag, the variable keeps the
                                            // node built for an earlier host. The add step further
                                            // down is guarded by the same flag, so that node is
                                            // never shown for this host.
                                            newProcessorInfo_dueToIo = new CompareResultNode(UtilResources.AutoReconfigDiffParamRevNodeText, status_Param, CompareLevel.NoDiff, paramRevLocal, paramRevChannelR, paramRevChannelS, paramRevChannelT);
                                        }

                                        if (bShowAllInfo)
                                        {
                                            // The application row is always built in full-report
                                            // mode and otherwise only on a difference. The add
                                            // step below uses the same test, so the two stay in
                                            // step.
                                            newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, status_App, CompareLevel.NoDiff, appRevLocal, appRevChannelR, appRevChannelS, appRevChannelT);
                                        }
                                        else
                                        {
                                            if (status_App == CompareResult.Modified)
                                            {
                                                newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, status_App, CompareLevel.NoDiff, appRevLocal, appRevChannelR, appRevChannelS, appRevChannelT);
                                            }
                                        }

                                        // The label comes from the pack's position in its LAN
                                        // module and may be unset when
                                        // CollectManifestDetailsUnderHostName found no matching
                                        // pack.
                                        channelType = localManifestObj.ChannelType;

                                        if (pack_Node_Parent == null)
                                        {
                                            // pack_Node_Parent was reset to null for this host, so
                                            // every host gets its own channel node.
                                            pack_Node_Parent = new CompareResultNode(channelType, CompareResult.Equal, CompareLevel.NoDiff);
                                        }                                        

                                        processorEntryCount = 0;
                                        // One hardware-form row per Entry in the pack's manifest.
                                        // A failed read cannot reach here with an empty list,
                                        // because that case takes the error branch below.
                                        for (; processorEntryCount < localManifestObj.ProcessorName.Length; processorEntryCount++)
                                        {
                                            string locIOPack = localManifestObj.ProcessorName[processorEntryCount].Module;
                                            string cntrlrIOPack_ChannelR = string.Empty;
                                            string selectedLocIOPackModuleTypeOnCntrl = localManifestObj.ActiveModuleType;
                                            string moduleWithModuleTypeString = string.Empty;

                                            // The entry whose Module equals the pack manifest's
                                            // active module is labelled as the selected hardware
                                            // form; the others are labelled as available forms.
                                            if (selectedLocIOPackModuleTypeOnCntrl == locIOPack)
                                            {
                                                moduleWithModuleTypeString = UtilResources.AutoReconfigDiffSelHWFormNodeText;
                                            }
                                            else
                                            {
                                                moduleWithModuleTypeString = UtilResources.AutoReconfigDiffAvailHWFormNodeText;
                                            }

                                            // Three cases per channel: not found gives
                                            // not-present, connected and found looks for a
                                            // platform of the same module type, and not connected
                                            // overrides with connection failure. Example: a
                                            // disconnected channel first gets not-present, then
                                            // connection failure.
                                            if (!isRChannelPackFound) //means the controller data not present
                                            {
                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }
                                            if (isRChannelConnected && isRChannelPackFound)
                                            {
                                                if (cntrlrChannelRManifestObj != null && cntrlrChannelRManifestObj.Platforms != null)
                                                {
                                                    if (cntrlrChannelRManifestObj.Platforms.Length > 0)
                                                    {
                                                        // The loop overwrites the cell with not-present
                                                        // until a platform's ModuleType equals the entry's
                                                        // Module, then stops with present. Example:
                                                        // platforms [A, B] and entry B give not-present
                                                        // after A, then present.
                                                        for (int platformIndex = 0; platformIndex < cntrlrChannelRManifestObj.Platforms.Length; platformIndex++)
                                                        {
                                                            cntrlrIOPack_ChannelR = cntrlrChannelRManifestObj.Platforms[platformIndex].ModuleType;
                                                            if (locIOPack == cntrlrIOPack_ChannelR)
                                                            {
                                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffPresentMsg;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                    }
                                                }
                                                else
                                                {
                                                    cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                }
                                            }
                                            else if (!isRChannelConnected) //means the host is not connected so controller data not present
                                            {
                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }

                                            string cntrlrIOPack_ChannelS = string.Empty;
                                            // Channel S uses the same three cases. T follows below
                                            // in the same way.
                                            if (!isSChannelPackFound) //means the controller data not present
                                            {
                                                cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }
                                            if (isSChannelConnected && isSChannelPackFound)
                                            {
                                                if (cntrlrChannelSManifestObj != null && cntrlrChannelSManifestObj.Platforms != null)
                                                {
                                                    if (cntrlrChannelSManifestObj.Platforms.Length > 0)
                                                    {
                                                        for (int platformIndex = 0; platformIndex < cntrlrChannelSManifestObj.Platforms.Length; platformIndex++)
                                                        {
                                                            cntrlrIOPack_ChannelS = cntrlrChannelSManifestObj.Platforms[platformIndex].ModuleType;
                                                            if (locIOPack == cntrlrIOPack_ChannelS)
                                                            {
                                                                cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffPresentMsg;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                    }
                                                }
                                                else
                                                {
                                                    cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                }
                                            }
                                            else if (!isSChannelConnected) //means the host is not connected so controller data not present
                                            {
                                                cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }

                                            string cntrlrIOPack_ChannelT = string.Empty;
                                            if (!isTChannelPackFound) //means the controller data not present
                                            {
                                                cntrlrIOPack_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }
                                            if (isTChannelConnected && isTChannelPackFound)
                                            {
                                                if (cntrlrChannelTManifestObj != null && cntrlrChannelTManifestObj.Platforms != null)
                                                {
                                                    if (cntrlrChannelTManifestObj.Platforms.Length > 0)
                                                    {
                                                        for (int platformIndex = 0; platformIndex < cntrlrChannelTManifestObj.Platforms.Length; platformIndex++)
                                                        {
                                                            cntrlrIOPack_ChannelT = cntrlrChannelTManifestObj.Platforms[platformIndex].ModuleType;
                                                            if (locIOPack == cntrlrIOPack_ChannelT)
                                                            {
                                                                cntrlrIOPack_ChannelT = UtilResources.AutoReconfigDiffPresentMsg;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                cntrlrIOPack_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        cntrlrIOPack_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                    }
                                                }
                                                else
                                                {
                                                    cntrlrIOPack_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                }
                                            }
                                            else if (!isTChannelConnected) //means the host is not connected so controller data not present
                                            {
                                                cntrlrIOPack_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }

                                            // processorCount is the number of entries in the pack
                                            // manifest and is handed on unchanged for each file
                                            // type.
                                            processorCount = localManifestObj.ProcessorName.Length;
                                            //set the module name
                                            processorInfoNode = new CompareResultNode(moduleWithModuleTypeString, CompareResult.Equal, CompareLevel.MinorDiff, locIOPack, cntrlrIOPack_ChannelR, cntrlrIOPack_ChannelS, cntrlrIOPack_ChannelT);
                                            string boot = localManifestObj.ProcessorName[processorEntryCount].Boot;
                                            // A .tgz suffix is removed so names match the
                                            // controller side, which strips it the same way.
                                            // Example: boot-1.0.tgz has 12 characters; Remove(8)
                                            // leaves boot-1.0.
                                            if (boot.EndsWith(".tgz"))
                                            {
                                                int len = boot.Length;
                                                boot = boot.Remove(len - 4);
                                            }
                                            // False for showSingleController means every channel
                                            // of the device's redundancy mode is queried. A file
                                            // row is added only when CompareProcessorBootBaseFirm
                                            // finds it needed.
                                            CompareProcessorBootBaseFirm(processorInfoNode, processorCount, eachHost, cntrlrChannelRManifestObj, isRChannelConnected, cntrlrChannelSManifestObj, isSChannelConnected, cntrlrChannelTManifestObj, isTChannelConnected, locIOPack, boot, FileType.Boot, bShowAllInfo, false);
                                            string base_val = localManifestObj.ProcessorName[processorEntryCount].Base;
                                            if (base_val.EndsWith(".tgz"))
                                            {
                                                int len = base_val.Length;
                                                base_val = base_val.Remove(len - 4);
                                            }
                                            CompareProcessorBootBaseFirm(processorInfoNode, processorCount, eachHost, cntrlrChannelRManifestObj, isRChannelConnected, cntrlrChannelSManifestObj, isSChannelConnected, cntrlrChannelTManifestObj, isTChannelConnected, locIOPack, base_val, FileType.Base, bShowAllInfo, false);
                                            string firm = localManifestObj.ProcessorName[processorEntryCount].Firm;
                                            if (firm.EndsWith(".tgz"))
                                            {
                                                int len = firm.Length;
                                                firm = firm.Remove(len - 4);
                                            }
                                            CompareProcessorBootBaseFirm(processorInfoNode, processorCount, eachHost, cntrlrChannelRManifestObj, isRChannelConnected, cntrlrChannelSManifestObj, isSChannelConnected, cntrlrChannelTManifestObj, isTChannelConnected, locIOPack, firm, FileType.Firmware, bShowAllInfo, false);
                                            // A hardware-form row with no file rows is dropped. In
                                            // diff-only mode, an entry whose boot, base and
                                            // firmware all match on every channel leaves no trace.
                                            if (processorInfoNode.Differences.Count != 0)
                                            {
                                                pack_Node_Parent.Differences.Add(processorInfoNode);
                                            }
                                        }
                                        // The revision rows are added after the hardware-form
                                        // rows, so each channel node lists forms first, then the
                                        // parameter row, then the application row.
                                        if (packHavingAutoReconfig)
                                        {
                                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToIo);
                                        }
                                        //Add the information in the collection only if user wants to display all the information.
                                        if (bShowAllInfo) 
                                        {
                                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                                        }
                                        else
                                        {
                                            //Add the information in the collection only if controller side information modified.
                                            if (status_App == CompareResult.Modified)
                                            {
                                                pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                                            }
                                        }
                                        
                                        // An empty channel node means nothing was found to show
                                        // for this host, and it is not attached.
                                        if (pack_Node_Parent.Differences.Count != 0)
                                        {
                                            newProcessorInfo_dueToGroup.Differences.Add(pack_Node_Parent);
                                            isFoundPackOtherThanDualOrTmr = true;
                                        }

                                    }
                                    else
                                    {
                                        // Read failure from CollectManifestDetailsUnderHostName:
                                        // one channel node carrying error text stands in for the
                                        // comparison of this host.
                                        pack_Node_Parent = new CompareResultNode(localManifestObj.ChannelType, CompareResult.Equal, CompareLevel.NoDiff, "Error occured while getting the tool data", null);
                                        newProcessorInfo_dueToGroup.Differences.Add(pack_Node_Parent);
                                        isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                    }
                                }
                            }

                            // A module node is published only if some host produced a child.
                            // Otherwise the module is left out of the tree.
                            if (isFoundPackOtherThanDualOrTmr == true && newProcessorInfo_dueToGroup.Differences.Count != 0)
                            {
                                // Modules of the group named Distributed I/O go straight under
                                // result; modules of any other group go under that group's node.
                                if (groupName != "Distributed I/O")
                                {
                                    //Node only to be added when STMR node has some information to be displayed
                                    pack_Node_Group.Differences.Add(newProcessorInfo_dueToGroup);
                                }
                                else
                                {
                                    //Add only CSS_Cntrlr to the window
                                    result.Differences.Add(newProcessorInfo_dueToGroup);
                                }
                            }
                        }
                        else
                        {
                            // Unsupported modules are listed in every mode with a fixed
                            // not-supported child. The routing by group name is the same as for
                            // compared modules.
                            newProcessorInfo_dueToGroup = new CompareResultNode(module.ModuleName, CompareResult.Equal, CompareLevel.NoDiff, false);
                            CompareResultNode commonModuleInfo = new CompareResultNode(UtilResources.AutoReconfigurationNotSupported, CompareResult.Equal, CompareLevel.NoDiff);
                            newProcessorInfo_dueToGroup.Differences.Add(commonModuleInfo);
                            
                            if (groupName != "Distributed I/O")
                            {
                                //This node only to be added when STMR node has some information to be displayed
                                pack_Node_Group.Differences.Add(newProcessorInfo_dueToGroup);
                            }
                            else
                            {
                                //Add only CSS_Cntrlr to the window
                                result.Differences.Add(newProcessorInfo_dueToGroup);
                            }
                        }
                    }
                    // A group whose modules all went to the root, or produced nothing, is omitted.
                    if (pack_Node_Group.Differences.Count != 0)
                    {
                        result.Differences.Add(pack_Node_Group);
                    }
                }

                // This is always true when CompareAutoReConfigInfo calls this pass. From here on,
                // only hosts left in the channel dictionaries are handled: controller packs that
                // matched no configured host in the manifest.
                if (m_Device.Redundancy == ControllerRedundancy.TMR)
                {
                    string unknownPackText = UtilResources.AutoReconfigDiffUnknownPackMsg;
                    string eachHostname = string.Empty;
                    string colourCntrlrIoPack_ChannelS = string.Empty;
                    string colourCntrlrIoPack_ChannelT = string.Empty;
                    // The revision cells are reset once here. Each unknown pack below sets every
                    // cell it uses.
                    paramRevChannelR = string.Empty;
                    paramRevChannelS = string.Empty;
                    paramRevChannelT = string.Empty;
                    appRevChannelR = string.Empty;
                    appRevChannelS = string.Empty;
                    appRevChannelT = string.Empty;
                    isSChannelPackFound = false;
                    isTChannelPackFound = false;
                    // The counter is shared by the R, S and T sections, so unknown-pack nodes are
                    // numbered 1, 2, 3 across all three.
                    int numOfExceptionPack = 0;

                    //If channel r is present, collect those ics information that are not present in local manifest.
                    if (isRChannelConnected)
                    {
                        // Holds the module keys whose node is already in result, so a node
                        // collecting several channels is added once.
                        StringCollection exceptionpack_R = new StringCollection();
                        // Maps the module part of a host name to its unknown-pack node, so hosts
                        // of the same module share one node.
                        Dictionary<string, CompareResultNode> otherThanManifestPackInfo = new Dictionary<string, CompareResultNode>();
                        int packChannelIndex = 0;
                        foreach (string hostName in channelR_HostWithAcfgPackInfoDict.Keys)
                        {
                            // The module key joins the first and third dash-separated parts when
                            // there are exactly three, and is otherwise the first part alone.
                            // Example: P1-ABC-2 gives P12, and P1-ABC gives P1.
                            string[] splitHostName = hostName.Split('-');
                            string moduleHostName = null;

                            if (splitHostName != null)
                            {
                                if (splitHostName[0] != null)
                                {
                                    moduleHostName = splitHostName[0];
                                }

                                if ((splitHostName.Length == 3) && (splitHostName[2] != null))
                                {
                                    moduleHostName = moduleHostName + splitHostName[2];
                                }
                            }

                            IAcfgConfigPackInfo channelR_PackInfo = channelR_HostWithAcfgPackInfoDict[hostName];
                            IAcfgConfigPackInfo channelS_PackInfo = null;
                            IAcfgConfigPackInfo channelT_PackInfo = null;
                            isSChannelPackFound = false;
                            isTChannelPackFound = false;

                            // The reported host name is used only to find the dash offset below.
                            eachHostname = channelR_PackInfo.HostName;
                            // The R cells use the controller's own revision data in the same
                            // PARAM- and APP- forms as elsewhere.
                            paramRevChannelR = "PARAM-";
                            paramRevChannelR += channelR_PackInfo.ConfigCompatCode.ToString("00");
                            paramRevChannelR += ".";
                            paramRevChannelR += channelR_PackInfo.ParamRev.ToString("X8");
                            appRevChannelR = "APP-" + channelR_PackInfo.ConfigMajorRev.ToString("X8");
                            channelType = string.Empty;

                            // Labels follow key order: consecutive keys with the same module key
                            // get R, S and T in turn, and a new key restarts at R. Example: keys
                            // P1-A, P1-B, P2-A are labelled R, S, R. A fourth match leaves the
                            // label empty.
                            if (otherThanManifestPackInfo.ContainsKey(moduleHostName))
                            {
                                pack_Node_Group = otherThanManifestPackInfo[moduleHostName];
                                packChannelIndex++;
                            }
                            else
                            {
                                numOfExceptionPack++;
                                pack_Node_Group = new CompareResultNode(unknownPackText + numOfExceptionPack.ToString(), CompareResult.Modified, CompareLevel.MajorDiff, false);
                                otherThanManifestPackInfo.Add(moduleHostName, pack_Node_Group);
                                packChannelIndex = 0;
                            }

                            // The offset of the first dash in the R host name is also used to cut
                            // the S and T host names below.
                            int index = eachHostname.IndexOf("-");

                            if (packChannelIndex == 0)
                            {
                                channelType = "Channel R";
                            }
                            else if (packChannelIndex == 1)
                            {
                                channelType = "Channel S";
                            }
                            else if (packChannelIndex == 2)
                            {
                                channelType = "Channel T";
                            }

                            // S and T are looked up by the full host name. A hit is removed from
                            // their dictionaries below, so the S and T sections do not list that
                            // pack again.
                            if (isSChannelConnected)
                            {
                                if (channelS_HostWithAcfgPackInfoDict.ContainsKey(hostName))
                                {
                                    isSChannelPackFound = true;
                                }
                                else
                                {
                                    colourCntrlrIoPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    paramRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    appRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                }
                            }

                            // The T lookup follows the same rule as S. A miss sets the T cells to
                            // not-present, and a hit is consumed further down.
                            if (isTChannelConnected)
                            {
                                if (channelT_HostWithAcfgPackInfoDict.ContainsKey(hostName))
                                {
                                    isTChannelPackFound = true;
                                }
                                else
                                {
                                    colourCntrlrIoPack_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    paramRevChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    appRevChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                }
                            }

                            // A connected S with the host gets its own revisions; a connected S
                            // without it keeps the not-present cells set above; a disconnected S
                            // gets connection-failure cells.
                            if (isSChannelConnected)
                            {
                                if (isSChannelPackFound)
                                {
                                    channelS_PackInfo = channelS_HostWithAcfgPackInfoDict[hostName];
                                    channelS_HostWithAcfgPackInfoDict.Remove(hostName);

                                    //hostname
                                    colourCntrlrIoPack_ChannelS = channelS_PackInfo.HostName;
                                    // Keeps the three characters after the first dash. Example:
                                    // P1-ABC-2 with offset 2 gives ABC. A remainder shorter than
                                    // three characters throws ArgumentOutOfRangeException.
                                    colourCntrlrIoPack_ChannelS = colourCntrlrIoPack_ChannelS.Substring(index + 1);
                                    colourCntrlrIoPack_ChannelS = colourCntrlrIoPack_ChannelS.Substring(0, 3);
                                    //param
                                    paramRevChannelS = "PARAM-";
                                    paramRevChannelS += channelS_PackInfo.ConfigCompatCode.ToString("00");
                                    paramRevChannelS += ".";
                                    paramRevChannelS += channelS_PackInfo.ParamRev.ToString("X8");
                                    //app
                                    appRevChannelS = "APP-" + channelS_PackInfo.ConfigMajorRev.ToString("X8");
                                }
                            }
                            else
                            {
                                colourCntrlrIoPack_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                paramRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                            }

                            // Channel T is handled like S, with the same offset and length rule.
                            if (isTChannelConnected)
                            {
                                if (isTChannelPackFound)
                                {
                                    channelT_PackInfo = channelT_HostWithAcfgPackInfoDict[hostName];
                                    channelT_HostWithAcfgPackInfoDict.Remove(hostName);

                                    //hostname
                                    colourCntrlrIoPack_ChannelT = channelT_PackInfo.HostName;
                                    colourCntrlrIoPack_ChannelT = colourCntrlrIoPack_ChannelT.Substring(index + 1);
                                    colourCntrlrIoPack_ChannelT = colourCntrlrIoPack_ChannelT.Substring(0, 3);
                                    //param
                                    paramRevChannelT = "PARAM-";
                                    paramRevChannelT += channelT_PackInfo.ConfigCompatCode.ToString("00");
                                    paramRevChannelT += ".";
                                    paramRevChannelT += channelT_PackInfo.ParamRev.ToString("X8");
                                    //app
                                    appRevChannelT = "APP-" + channelT_PackInfo.ConfigMajorRev.ToString("X8");
                                }
                            }
                            else
                            {
                                colourCntrlrIoPack_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                paramRevChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                            }

                            // The channel node and both revision rows are Modified at MajorDiff,
                            // and the local cell is not-present, since the manifest has no such
                            // host.
                            pack_Node_Parent = new CompareResultNode(channelType, CompareResult.Modified, CompareLevel.NoDiff);
                            newProcessorInfo_dueToIo = new CompareResultNode(UtilResources.AutoReconfigDiffParamRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, paramRevChannelR, paramRevChannelS, paramRevChannelT);
                            newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, appRevChannelR, appRevChannelS, appRevChannelT);
                            processorEntryCount = 0;

                            // Platforms and their files are paired with S and T by position, not
                            // by module type or name: platform i on R is shown beside platform i
                            // on S and T when those exist.
                            for (; processorEntryCount < channelR_PackInfo.Platforms.Length; processorEntryCount++)
                            {
                                string cntrlrIOPack_ChannelR = channelR_PackInfo.Platforms[processorEntryCount].ModuleType;
                                string cntrlrIOPack_ChannelS = string.Empty;
                                if (isSChannelConnected)
                                {
                                    // An S pack with fewer platforms than R gets not-present for
                                    // the extra positions instead of an index error.
                                    if (isSChannelPackFound && channelS_PackInfo.Platforms.Length > processorEntryCount)
                                    {
                                        cntrlrIOPack_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].ModuleType;
                                    }
                                    else
                                    {
                                        cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    }
                                }
                                else
                                {
                                    cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                }

                                string cntrlrIOPack_ChannelT = string.Empty;
                                if (isTChannelConnected)
                                {
                                    if (isTChannelPackFound && channelT_PackInfo.Platforms.Length > processorEntryCount)
                                    {
                                        cntrlrIOPack_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].ModuleType;
                                    }
                                    else
                                    {
                                        cntrlrIOPack_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    }
                                }
                                else
                                {
                                    cntrlrIOPack_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                }

                                // Every unknown-pack row is Modified at MajorDiff, whatever S or T
                                // hold.
                                processorInfoNode = new CompareResultNode(UtilResources.AutoReconfigDiffAvailHWFormNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrIOPack_ChannelR, cntrlrIOPack_ChannelS, cntrlrIOPack_ChannelT);
                                int fileIndex = 0;
                                // Rows are created only for base, boot and firmware files; a file
                                // of any other type adds no row.
                                for (; fileIndex < channelR_PackInfo.Platforms[processorEntryCount].Files.Length; fileIndex++)
                                {
                                    if (channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Base)
                                    {
                                        // Despite its name, locPath holds the channel R file name.
                                        // It fills the R cell, after the local not-present cell.
                                        string locPath = channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        string cntrlrPath_ChannelS = string.Empty;
                                        string cntrlrPath_ChannelT = string.Empty;
                                        if (locPath.EndsWith(".tgz"))
                                        {
                                            int len = locPath.Length;
                                            locPath = locPath.Remove(len - 4);
                                        }
                                        if (isSChannelConnected)
                                        {
                                            if (isSChannelPackFound && channelS_PackInfo.Platforms.Length > processorEntryCount)
                                            {
                                                // The S file at the same position is shown whatever
                                                // its type, so the S cell only lines up with R when
                                                // both packs list their files in the same order.
                                                cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                                {
                                                    int len = cntrlrPath_ChannelS.Length;
                                                    cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        if (isTChannelConnected)
                                        {
                                            if (isTChannelPackFound && channelT_PackInfo.Platforms.Length > processorEntryCount)
                                            {
                                                cntrlrPath_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                if (cntrlrPath_ChannelT.EndsWith(".tgz"))
                                                {
                                                    int len = cntrlrPath_ChannelT.Length;
                                                    cntrlrPath_ChannelT = cntrlrPath_ChannelT.Remove(len - 4);
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBaseNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, locPath, cntrlrPath_ChannelS, cntrlrPath_ChannelT);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }

                                    // Boot files follow the same pattern as base files.
                                    if (channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Boot)
                                    {
                                        string locPath = channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        string cntrlrPath_ChannelS = string.Empty;
                                        string cntrlrPath_ChannelT = string.Empty;
                                        if (locPath.EndsWith(".tgz"))
                                        {
                                            int len = locPath.Length;
                                            locPath = locPath.Remove(len - 4);
                                        }
                                        if (isSChannelConnected)
                                        {
                                            if (isSChannelPackFound && channelS_PackInfo.Platforms.Length > processorEntryCount)
                                            {
                                                cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                                {
                                                    int len = cntrlrPath_ChannelS.Length;
                                                    cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        if (isTChannelConnected)
                                        {
                                            if (isTChannelPackFound && channelT_PackInfo.Platforms.Length > processorEntryCount)
                                            {
                                                cntrlrPath_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                if (cntrlrPath_ChannelT.EndsWith(".tgz"))
                                                {
                                                    int len = cntrlrPath_ChannelT.Length;
                                                    cntrlrPath_ChannelT = cntrlrPath_ChannelT.Remove(len - 4);
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBootNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, locPath, cntrlrPath_ChannelS, cntrlrPath_ChannelT);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }

                                    // Firmware files follow the same pattern as base files.
                                    if (channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Firmware)
                                    {
                                        string locPath = channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        string cntrlrPath_ChannelS = string.Empty;
                                        string cntrlrPath_ChannelT = string.Empty;
                                        if (locPath.EndsWith(".tgz"))
                                        {
                                            int len = locPath.Length;
                                            locPath = locPath.Remove(len - 4);
                                        }
                                        if (isSChannelConnected)
                                        {
                                            if (isSChannelPackFound && channelS_PackInfo.Platforms.Length > processorEntryCount)
                                            {
                                                cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                                {
                                                    int len = cntrlrPath_ChannelS.Length;
                                                    cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        if (isTChannelConnected)
                                        {
                                            if (isTChannelPackFound && channelT_PackInfo.Platforms.Length > processorEntryCount)
                                            {
                                                cntrlrPath_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                if (cntrlrPath_ChannelT.EndsWith(".tgz"))
                                                {
                                                    int len = cntrlrPath_ChannelT.Length;
                                                    cntrlrPath_ChannelT = cntrlrPath_ChannelT.Remove(len - 4);
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffFirmwareNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, locPath, cntrlrPath_ChannelS, cntrlrPath_ChannelT);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }
                                }
                                pack_Node_Parent.Differences.Add(processorInfoNode);
                            }
                            // The revision rows come after the hardware-form rows in the channel
                            // node, as in the matched-host part of the pass.
                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToIo);
                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                            pack_Node_Group.Differences.Add(pack_Node_Parent);
                            // The group node goes into result only when its module key is first
                            // seen. Later channels of the same module are already visible through
                            // the shared node object.
                            if (false == exceptionpack_R.Contains(moduleHostName))
                            {
                                exceptionpack_R.Add(moduleHostName);
                                if (pack_Node_Group.Differences.Count != 0)
                                {
                                    result.Differences.Add(pack_Node_Group);
                                }
                            }
                        }
                    }

                    //If channel s is present, collect those ics information that are not present in local manifest.
                    if (isSChannelConnected)
                    {
                        // Only S packs the R section did not consume remain here, i.e. hosts that
                        // R did not report under the same full name.
                        StringCollection exceptionpack_S = new StringCollection();
                        Dictionary<string, CompareResultNode> otherThanManifestPackInfo = new Dictionary<string, CompareResultNode>();
                        int packChannelIndex = 0;
                        // This section keeps its own module-key map and label counter, but
                        // continues the shared numbering.
                        foreach (string hostName in channelS_HostWithAcfgPackInfoDict.Keys)
                        {
                            string[] splitHostName = hostName.Split('-');
                            string moduleHostName = null;

                            if (splitHostName != null)
                            {
                                if (splitHostName[0] != null)
                                {
                                    moduleHostName = splitHostName[0];
                                }

                                if ((splitHostName.Length == 3) && (splitHostName[2] != null))
                                {
                                    moduleHostName = moduleHostName + splitHostName[2];
                                }
                            }

                            // The S pack is the reference here: its platforms drive the rows, and
                            // T is paired with it by position.
                            IAcfgConfigPackInfo channelS_PackInfo = channelS_HostWithAcfgPackInfoDict[hostName];
                            IAcfgConfigPackInfo channelT_PackInfo = null;
                            isTChannelPackFound = false;

                            colourCntrlrIoPack_ChannelS = channelS_PackInfo.HostName;
                            paramRevChannelS = "PARAM-";
                            paramRevChannelS += channelS_PackInfo.ConfigCompatCode.ToString("00");
                            paramRevChannelS += ".";
                            paramRevChannelS += channelS_PackInfo.ParamRev.ToString("X8");
                            appRevChannelS = "APP-" + channelS_PackInfo.ConfigMajorRev.ToString("X8");

                            if (otherThanManifestPackInfo.ContainsKey(moduleHostName))
                            {
                                pack_Node_Group = otherThanManifestPackInfo[moduleHostName];
                                packChannelIndex++;
                            }
                            else
                            {
                                numOfExceptionPack++;
                                pack_Node_Group = new CompareResultNode(unknownPackText + numOfExceptionPack.ToString(), CompareResult.Modified, CompareLevel.MajorDiff, false);
                                otherThanManifestPackInfo.Add(moduleHostName, pack_Node_Group);
                                packChannelIndex = 0;
                            }

                            channelType = string.Empty;
                            // Here the dash offset comes from the S host name and is applied to
                            // the T name.
                            int index = colourCntrlrIoPack_ChannelS.IndexOf("-");

                            if (packChannelIndex == 0)
                            {
                                channelType = "Channel R";
                            }
                            else if (packChannelIndex == 1)
                            {
                                channelType = "Channel S";
                            }
                            else if (packChannelIndex == 2)
                            {
                                channelType = "Channel T";
                            }

                            // The R cells are not-present if R is connected and connection failure
                            // otherwise, since no R data exists for hosts left only on S.
                            if (isRChannelConnected)
                            {
                                paramRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                appRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                            }
                            else
                            {
                                paramRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                            }

                            // T is looked up by the same full host name; a hit is removed so the T
                            // section does not repeat it.
                            if (isTChannelConnected)
                            {
                                if (channelT_HostWithAcfgPackInfoDict.ContainsKey(hostName))
                                {
                                    isTChannelPackFound = true;
                                }
                                else
                                {
                                    colourCntrlrIoPack_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    paramRevChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    appRevChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                }
                            }

                            if (isTChannelConnected)
                            {
                                if (isTChannelPackFound)
                                {
                                    channelT_PackInfo = channelT_HostWithAcfgPackInfoDict[hostName];
                                    channelT_HostWithAcfgPackInfoDict.Remove(hostName);

                                    //hostname
                                    colourCntrlrIoPack_ChannelT = channelT_PackInfo.HostName;
                                    colourCntrlrIoPack_ChannelT = colourCntrlrIoPack_ChannelT.Substring(index + 1);
                                    colourCntrlrIoPack_ChannelT = colourCntrlrIoPack_ChannelT.Substring(0, 3);
                                    //param
                                    paramRevChannelT = "PARAM-";
                                    paramRevChannelT += channelT_PackInfo.ConfigCompatCode.ToString("00");
                                    paramRevChannelT += ".";
                                    paramRevChannelT += channelT_PackInfo.ParamRev.ToString("X8");
                                    //app
                                    appRevChannelT = "APP-" + channelT_PackInfo.ConfigMajorRev.ToString("X8");
                                }
                            }
                            else
                            {
                                colourCntrlrIoPack_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                paramRevChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                            }

                            pack_Node_Parent = new CompareResultNode(channelType, CompareResult.Modified, CompareLevel.NoDiff);
                            newProcessorInfo_dueToIo = new CompareResultNode(UtilResources.AutoReconfigDiffParamRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, paramRevChannelR, paramRevChannelS, paramRevChannelT);
                            newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, appRevChannelR, appRevChannelS, appRevChannelT);
                            processorEntryCount = 0;

                            for (; processorEntryCount < channelS_PackInfo.Platforms.Length; processorEntryCount++)
                            {
                                // The hardware-form row has no R data, so its R cell is fixed
                                // not-present whatever R's connection state.
                                string cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                string cntrlrIOPack_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].ModuleType;
                                string cntrlrIOPack_ChannelT = string.Empty;
                                if (isTChannelConnected)
                                {
                                    if (isTChannelPackFound && channelT_PackInfo.Platforms.Length > processorEntryCount)
                                    {
                                        cntrlrIOPack_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].ModuleType;
                                    }
                                    else
                                    {
                                        cntrlrIOPack_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    }
                                }
                                else
                                {
                                    cntrlrIOPack_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                }

                                processorInfoNode = new CompareResultNode(UtilResources.AutoReconfigDiffAvailHWFormNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrIOPack_ChannelR, cntrlrIOPack_ChannelS, cntrlrIOPack_ChannelT);
                                int fileIndex = 0;
                                for (; fileIndex < channelS_PackInfo.Platforms[processorEntryCount].Files.Length; fileIndex++)
                                {
                                    if (channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Base)
                                    {
                                        string locPath = UtilResources.AutoReconfigDiffNotPresentMsg;
                                        string cntrlrPath_ChannelT = string.Empty;
                                        string cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                        {
                                            int len = cntrlrPath_ChannelS.Length;
                                            cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                        }
                                        if (isTChannelConnected)
                                        {
                                            if (isTChannelPackFound && channelT_PackInfo.Platforms.Length > processorEntryCount)
                                            {
                                                cntrlrPath_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                if (cntrlrPath_ChannelT.EndsWith(".tgz"))
                                                {
                                                    int len = cntrlrPath_ChannelT.Length;
                                                    cntrlrPath_ChannelT = cntrlrPath_ChannelT.Remove(len - 4);
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        // The cells are local not-present, R not-present, then the
                                        // S and T file names.
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBaseNodeText, CompareResult.Modified, CompareLevel.MajorDiff, locPath, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrPath_ChannelS, cntrlrPath_ChannelT);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }

                                    if (channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Boot)
                                    {
                                        string locPath = UtilResources.AutoReconfigDiffNotPresentMsg;
                                        string cntrlrPath_ChannelT = string.Empty;
                                        string cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                        {
                                            int len = cntrlrPath_ChannelS.Length;
                                            cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                        }
                                        if (isTChannelConnected)
                                        {
                                            if (isTChannelPackFound && channelT_PackInfo.Platforms.Length > processorEntryCount)
                                            {
                                                cntrlrPath_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                if (cntrlrPath_ChannelT.EndsWith(".tgz"))
                                                {
                                                    int len = cntrlrPath_ChannelT.Length;
                                                    cntrlrPath_ChannelT = cntrlrPath_ChannelT.Remove(len - 4);
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBootNodeText, CompareResult.Modified, CompareLevel.MajorDiff, locPath, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrPath_ChannelS, cntrlrPath_ChannelT);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }

                                    if (channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Firmware)
                                    {
                                        string locPath = UtilResources.AutoReconfigDiffNotPresentMsg;
                                        string cntrlrPath_ChannelT = string.Empty;
                                        string cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                        {
                                            int len = cntrlrPath_ChannelS.Length;
                                            cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                        }
                                        if (isTChannelConnected)
                                        {
                                            if (isTChannelPackFound && channelT_PackInfo.Platforms.Length > processorEntryCount)
                                            {
                                                cntrlrPath_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                if (cntrlrPath_ChannelT.EndsWith(".tgz"))
                                                {
                                                    int len = cntrlrPath_ChannelT.Length;
                                                    cntrlrPath_ChannelT = cntrlrPath_ChannelT.Remove(len - 4);
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelT = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffFirmwareNodeText, CompareResult.Modified, CompareLevel.MajorDiff, locPath, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrPath_ChannelS, cntrlrPath_ChannelT);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }
                                }
                                pack_Node_Parent.Differences.Add(processorInfoNode);
                            }
                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToIo);
                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                            pack_Node_Group.Differences.Add(pack_Node_Parent);
                            if (false == exceptionpack_S.Contains(moduleHostName))
                            {
                                exceptionpack_S.Add(moduleHostName);
                                if (pack_Node_Group.Differences.Count != 0)
                                {
                                    result.Differences.Add(pack_Node_Group);
                                }
                            }
                        }
                    }

                    //if channel t is present ,collect the data that is not present in local manifest file
                    if (isTChannelConnected)
                    {
                        // Only hosts left on T after the R and S sections reach here.
                        StringCollection exceptionpack_T = new StringCollection();
                        Dictionary<string, CompareResultNode> otherThanManifestPackInfo = new Dictionary<string, CompareResultNode>();
                        int packChannelIndex = 0;
                        foreach (string hostName in channelT_HostWithAcfgPackInfoDict.Keys)
                        {
                            string[] splitHostName = hostName.Split('-');
                            string moduleHostName = null;

                            if (splitHostName != null)
                            {
                                if (splitHostName[0] != null)
                                {
                                    moduleHostName = splitHostName[0];
                                }

                                if ((splitHostName.Length == 3) && (splitHostName[2] != null))
                                {
                                    moduleHostName = moduleHostName + splitHostName[2];
                                }
                            }

                            IAcfgConfigPackInfo channelT_PackInfo = channelT_HostWithAcfgPackInfoDict[hostName];
                            colourCntrlrIoPack_ChannelT = channelT_PackInfo.HostName;
                            int index = colourCntrlrIoPack_ChannelT.IndexOf("-");
                            // The T host name is cut with its own dash offset to three characters,
                            // with the same length requirement as above.
                            colourCntrlrIoPack_ChannelT = colourCntrlrIoPack_ChannelT.Substring(index + 1);
                            colourCntrlrIoPack_ChannelT = colourCntrlrIoPack_ChannelT.Substring(0, 3);

                            paramRevChannelT = "PARAM-";
                            paramRevChannelT += channelT_PackInfo.ConfigCompatCode.ToString("00");
                            paramRevChannelT += ".";
                            paramRevChannelT += channelT_PackInfo.ParamRev.ToString("X8");
                            appRevChannelT = "APP-" + channelT_PackInfo.ConfigMajorRev.ToString("X8");

                            if (otherThanManifestPackInfo.ContainsKey(moduleHostName))
                            {
                                pack_Node_Group = otherThanManifestPackInfo[moduleHostName];
                                packChannelIndex++;
                            }
                            else
                            {
                                numOfExceptionPack++;
                                pack_Node_Group = new CompareResultNode(unknownPackText + numOfExceptionPack.ToString(), CompareResult.Modified, CompareLevel.MajorDiff, false);
                                otherThanManifestPackInfo.Add(moduleHostName, pack_Node_Group);
                                packChannelIndex = 0;
                            }

                            channelType = string.Empty;

                            if (packChannelIndex == 0)
                            {
                                channelType = "Channel R";
                            }
                            else if (packChannelIndex == 1)
                            {
                                channelType = "Channel S";
                            }
                            else if (packChannelIndex == 2)
                            {
                                channelType = "Channel T";
                            }

                            // The R and S revision cells depend only on connection state here,
                            // since neither channel reported this host.
                            if (isRChannelConnected)
                            {
                                paramRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                appRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                            }
                            else
                            {
                                paramRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                            }

                            if (isSChannelConnected)
                            {
                                paramRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                appRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                            }
                            else
                            {
                                paramRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                            }

                            pack_Node_Parent = new CompareResultNode(channelType, CompareResult.Modified, CompareLevel.NoDiff);
                            newProcessorInfo_dueToIo = new CompareResultNode(UtilResources.AutoReconfigDiffParamRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, paramRevChannelR, paramRevChannelS, paramRevChannelT);
                            newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, appRevChannelR, appRevChannelS, appRevChannelT);
                            processorEntryCount = 0;

                            for (; processorEntryCount < channelT_PackInfo.Platforms.Length; processorEntryCount++)
                            {
                                // In the hardware-form and file rows, the R and S cells are fixed
                                // not-present regardless of connection state, unlike the revision
                                // rows above.
                                string cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                string cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                string cntrlrIOPack_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].ModuleType;
                                processorInfoNode = new CompareResultNode(UtilResources.AutoReconfigDiffAvailHWFormNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrIOPack_ChannelR, cntrlrIOPack_ChannelS, cntrlrIOPack_ChannelT);
                                int fileIndex = 0;
                                for (; fileIndex < channelT_PackInfo.Platforms[processorEntryCount].Files.Length; fileIndex++)
                                {
                                    if (channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Base)
                                    {
                                        string locPath = UtilResources.AutoReconfigDiffNotPresentMsg;
                                        string cntrlrPath_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (cntrlrPath_ChannelT.EndsWith(".tgz"))
                                        {
                                            int len = cntrlrPath_ChannelT.Length;
                                            cntrlrPath_ChannelT = cntrlrPath_ChannelT.Remove(len - 4);
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBaseNodeText, CompareResult.Modified, CompareLevel.MajorDiff, locPath, UtilResources.AutoReconfigDiffNotPresentMsg, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrPath_ChannelT);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }

                                    if (channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Boot)
                                    {
                                        string locPath = UtilResources.AutoReconfigDiffNotPresentMsg;
                                        string cntrlrPath_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (cntrlrPath_ChannelT.EndsWith(".tgz"))
                                        {
                                            int len = cntrlrPath_ChannelT.Length;
                                            cntrlrPath_ChannelT = cntrlrPath_ChannelT.Remove(len - 4);
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBootNodeText, CompareResult.Modified, CompareLevel.MajorDiff, locPath, UtilResources.AutoReconfigDiffNotPresentMsg, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrPath_ChannelT);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }

                                    if (channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Firmware)
                                    {
                                        string locPath = UtilResources.AutoReconfigDiffNotPresentMsg;
                                        string cntrlrPath_ChannelT = channelT_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (cntrlrPath_ChannelT.EndsWith(".tgz"))
                                        {
                                            int len = cntrlrPath_ChannelT.Length;
                                            cntrlrPath_ChannelT = cntrlrPath_ChannelT.Remove(len - 4);
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffFirmwareNodeText, CompareResult.Modified, CompareLevel.MajorDiff, locPath, UtilResources.AutoReconfigDiffNotPresentMsg, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrPath_ChannelT);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }
                                }
                                pack_Node_Parent.Differences.Add(processorInfoNode);
                            }
                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToIo);
                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                            pack_Node_Group.Differences.Add(pack_Node_Parent);
                            // Added to result once per module key, as in the R section.
                            if (false == exceptionpack_T.Contains(moduleHostName))
                            {
                                exceptionpack_T.Add(moduleHostName);
                                if (pack_Node_Group.Differences.Count != 0)
                                {
                                    result.Differences.Add(pack_Node_Group);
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
        /// Performs the comparision for simplex
        /// </summary>
        /// <param name="result">Difference result after comparision.</param>
        /// <param name="host_ModuleDetailDict">Module detail at host.</param>
        /// <param name="channelR_HostWithAcfgPackInfoDict">channelR with acfg info.</param>
        /// <param name="groupName_ModuleDetail_FromDistIO_Dict">Distributed IO with Acfg Info.</param>
        /// <param name="isRChannelConnected">Channel R is connected or not.</param>
        /// <param name="bShowAllInfo">'true' if user wants to get all the information of all processors.</param>
        /// <param name="showSingleCntrlrDiffOnly">if true shows only diff of the specified controller</param>
        private void PerformSimplexAutoConfigComparision(CompareResultNode result, Dictionary<string, ManifestModuleDetail> host_ModuleDetailDict, Dictionary<string,
            IAcfgConfigPackInfo> channelR_HostWithAcfgPackInfoDict, Dictionary<string, IList<ConfigModuleDetail>> groupName_ModuleDetail_FromDistIO_Dict,
            bool isRChannelConnected, bool bShowAllInfo, bool showSingleCntrlrDiffOnly)
        {

            // The same tree shape as the three-channel pass with only an R column. The S and T
            // arguments of the row constructors are null.
            ManifestModuleDetail localManifestObj = null;
            IAcfgConfigPackInfo cntrlrChannelRManifestObj = null;
            CompareResultNode pack_Node_Group = null;
            CompareResultNode pack_Node_Parent = null;
            CompareResultNode newProcessorInfo_dueToIo = null;
            CompareResultNode newProcessorInfo_dueToCntrlr = null;
            CompareResult status_Param = CompareResult.Equal;
            CompareResult status_App = CompareResult.Equal;
            string paramRevLocal = string.Empty;
            string paramRevChannelR = string.Empty;
            string appRevLocal = string.Empty;
            string appRevChannelR = string.Empty;

            try
            {
                bool isFoundPackOtherThanDualOrTmr;
                bool isRChannelPackFound;
                IList<ConfigModuleDetail> moduleListUnderGroup;
                bool packHavingAutoReconfig;
                string channelType;
                int processorEntryCount;
                int processorCount;
                CompareResultNode newProcessorInfo_dueToGroup;
                CompareResultNode processorInfoNode;

                //Iterate through the module collection to retrive the details of host
                foreach (string groupName in groupName_ModuleDetail_FromDistIO_Dict.Keys) //get the group index like 1,2 etc...
                {
                    isFoundPackOtherThanDualOrTmr = false;//Used as force fully display window css I/O controller node if some model error occured.
                    isRChannelPackFound = false;
                    //Created the differences results node for base, boot and firmware
                    pack_Node_Group = new CompareResultNode(groupName, CompareResult.Equal, CompareLevel.NoDiff, true);
                    moduleListUnderGroup = groupName_ModuleDetail_FromDistIO_Dict[groupName]; //Collect the module under a group

                    //for base, boot and firmware
                    foreach (ConfigModuleDetail module in moduleListUnderGroup)
                    {
                        //Auto-config comparision is performed only on those packs/modules which support auto-configuration. So exclude the rest of other modules like letter, sio modules.
                        if (module.SupportsAutoReconfig)
                        {
                            //when module is like DualCntrlr, TMRCntrlr
                            isFoundPackOtherThanDualOrTmr = false;
                            packHavingAutoReconfig = false;
                            pack_Node_Parent = null;
                            newProcessorInfo_dueToGroup = new CompareResultNode(module.ModuleName, CompareResult.Equal, CompareLevel.NoDiff, false);

                            // Every listed host of the module is compared on R; for a module with
                            // several packs, each pack gets its own channel node.
                            foreach (string eachHost in module.HostNames)
                            {
                                // The R cells start as connection failure, and the branches below
                                // replace them.
                                paramRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                cntrlrChannelRManifestObj = null;
                                packHavingAutoReconfig = false;
                                isRChannelPackFound = false;
                                pack_Node_Parent = null;
                                status_Param = CompareResult.Equal;
                                status_App = CompareResult.Equal;

                                //check wheather the host is there
                                if (host_ModuleDetailDict.ContainsKey(eachHost))
                                {
                                    // A host missing from the manifest dictionary is skipped with
                                    // no node.
                                    localManifestObj = host_ModuleDetailDict[eachHost]; //collect the host index from manifest

                                    //Whenever manifest file read successfully it moves on, otherwise it just shows already got error message.
                                    if (!localManifestObj.ManifestFileReadFailed)
                                    {

                                        paramRevLocal = localManifestObj.ParamRev;
                                        appRevLocal = localManifestObj.AppRev;

                                        //the local manifest is compared with the Ic file collected from controller and 
                                        //find out the param and app revision by comparing it
                                        if (isRChannelConnected)
                                        {
                                            paramRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            appRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            // From CompareAutoConfigWithSingleCtrl this dictionary
                                            // can hold channel S or T data. The cells still appear
                                            // in the R column.
                                            if (channelR_HostWithAcfgPackInfoDict.ContainsKey(eachHost))
                                            {
                                                cntrlrChannelRManifestObj = channelR_HostWithAcfgPackInfoDict[eachHost];
                                                CompareParamRevsOfPacks(localManifestObj, cntrlrChannelRManifestObj, ref paramRevLocal, ref paramRevChannelR, isRChannelConnected);
                                                CompareAppRevsOfPacks(localManifestObj, cntrlrChannelRManifestObj, ref appRevLocal, ref appRevChannelR, isRChannelConnected);

                                                // With bShowAllInfo, the parameter row is always
                                                // added. In diff-only mode it is added only when the
                                                // parameter revision differs.
                                                if (bShowAllInfo)
                                                {
                                                    //flag for not forming the above module result as no modified status
                                                    //set to true as user wants to see entire list of information
                                                    if (paramRevLocal != paramRevChannelR)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        paramRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelR)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }
                                                    isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                    packHavingAutoReconfig = true;
                                                }
                                                else
                                                {
                                                    if (paramRevLocal != paramRevChannelR)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                        packHavingAutoReconfig = true;
                                                    }
                                                    else
                                                    {
                                                        paramRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelR)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }
                                                }
                                                // Matched hosts are removed, so the trailing loop
                                                // reports only controller packs the manifest does
                                                // not know.
                                                channelR_HostWithAcfgPackInfoDict.Remove(eachHost);
                                                isRChannelPackFound = true;
                                            }
                                            else
                                            {
                                                // Host absent from the upload: both rows are
                                                // Modified with not-present cells.
                                                status_Param = CompareResult.Modified;
                                                status_App = CompareResult.Modified;
                                                paramRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                appRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                packHavingAutoReconfig = true;
                                            }
                                        }
                                        else
                                        {
                                            status_Param = CompareResult.Modified;
                                            status_App = CompareResult.Modified;
                                            paramRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            appRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                            packHavingAutoReconfig = true;
                                        }

                                        //Perform comparision and create the result node
                                        if (packHavingAutoReconfig)
                                        {
                                            // The S and T cells are passed as null, so the row
                                            // carries no values for those channels.
                                            newProcessorInfo_dueToIo = new CompareResultNode(UtilResources.AutoReconfigDiffParamRevNodeText, status_Param, CompareLevel.NoDiff, paramRevLocal, paramRevChannelR, null, null);
                                        }

                                        if (bShowAllInfo)
                                        {
                                            // The application row uses the constructor without S
                                            // and T arguments.
                                            newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, status_App, CompareLevel.NoDiff, appRevLocal, appRevChannelR);
                                        }
                                        else
                                        {
                                            if (status_App == CompareResult.Modified)
                                            {
                                                newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, status_App, CompareLevel.NoDiff, appRevLocal, appRevChannelR);
                                            }
                                        }

                                        channelType = localManifestObj.ChannelType;

                                        if (pack_Node_Parent == null)
                                        {
                                            pack_Node_Parent = new CompareResultNode(channelType, CompareResult.Equal, CompareLevel.NoDiff);
                                        }

                                        processorEntryCount = 0;
                                        for (; processorEntryCount < localManifestObj.ProcessorName.Length; processorEntryCount++)
                                        {
                                            string locIOPack = localManifestObj.ProcessorName[processorEntryCount].Module;
                                            string cntrlrIOPack_ChannelR = string.Empty;
                                            string selectedLocIOPackModuleType = localManifestObj.ActiveModuleType;
                                            string moduleWithModuleTypeString = string.Empty;
                                            if (selectedLocIOPackModuleType == locIOPack)
                                            {
                                                moduleWithModuleTypeString = UtilResources.AutoReconfigDiffSelHWFormNodeText;
                                            }
                                            else
                                            {
                                                moduleWithModuleTypeString = UtilResources.AutoReconfigDiffAvailHWFormNodeText;
                                            }

                                            // The same three cell cases as in the three-channel
                                            // pass, for R only.
                                            if (!isRChannelPackFound) //means the controller data not present
                                            {
                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }
                                            if (isRChannelConnected && isRChannelPackFound)
                                            {
                                                if (cntrlrChannelRManifestObj != null && cntrlrChannelRManifestObj.Platforms != null)
                                                {
                                                    if (cntrlrChannelRManifestObj.Platforms.Length > 0)
                                                    {
                                                        for (int platformIndex = 0; platformIndex < cntrlrChannelRManifestObj.Platforms.Length; platformIndex++)
                                                        {
                                                            cntrlrIOPack_ChannelR = cntrlrChannelRManifestObj.Platforms[platformIndex].ModuleType;
                                                            if (locIOPack == cntrlrIOPack_ChannelR)
                                                            {
                                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffPresentMsg;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                    }
                                                }
                                                else
                                                {
                                                    cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                }
                                            }
                                            else if (!isRChannelConnected) //means the host is not connected so controller data not present
                                            {
                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }

                                            processorCount = localManifestObj.ProcessorName.Length;
                                            //set the module name
                                            processorInfoNode = new CompareResultNode(moduleWithModuleTypeString, CompareResult.Equal, CompareLevel.MinorDiff, locIOPack, cntrlrIOPack_ChannelR, null, null);
                                            string boot = localManifestObj.ProcessorName[processorEntryCount].Boot;
                                            if (boot.EndsWith(".tgz"))
                                            {
                                                int len = boot.Length;
                                                boot = boot.Remove(len - 4);
                                            }
                                            // showSingleCntrlrDiffOnly is passed through: true
                                            // limits file rows to R. False lets
                                            // CompareProcessorBootBaseFirm also fill S and T for a
                                            // Duplex or TMR device from the null, disconnected
                                            // arguments given here.
                                            CompareProcessorBootBaseFirm(processorInfoNode, processorCount, eachHost, cntrlrChannelRManifestObj, isRChannelConnected, null, false, null, false, locIOPack, boot, FileType.Boot, bShowAllInfo, showSingleCntrlrDiffOnly);
                                            string base_val = localManifestObj.ProcessorName[processorEntryCount].Base;
                                            if (base_val.EndsWith(".tgz"))
                                            {
                                                int len = base_val.Length;
                                                base_val = base_val.Remove(len - 4);
                                            }
                                            CompareProcessorBootBaseFirm(processorInfoNode, processorCount, eachHost, cntrlrChannelRManifestObj, isRChannelConnected, null, false, null, false, locIOPack, base_val, FileType.Base, bShowAllInfo, showSingleCntrlrDiffOnly);
                                            string firm = localManifestObj.ProcessorName[processorEntryCount].Firm;
                                            if (firm.EndsWith(".tgz"))
                                            {
                                                int len = firm.Length;
                                                firm = firm.Remove(len - 4);
                                            }
                                            CompareProcessorBootBaseFirm(processorInfoNode, processorCount, eachHost, cntrlrChannelRManifestObj, isRChannelConnected, null, false, null, false, locIOPack, firm, FileType.Firmware, bShowAllInfo, showSingleCntrlrDiffOnly);
                                            // As in the other passes, a hardware-form row without
                                            // file rows is not attached.
                                            if (processorInfoNode.Differences.Count != 0)
                                            {
                                                pack_Node_Parent.Differences.Add(processorInfoNode);
                                            }
                                        }
                                        if (packHavingAutoReconfig)
                                        {
                                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToIo);
                                        }

                                        //Add the information in the collection only if user wants to display all the information.
                                        if (bShowAllInfo)
                                        {
                                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                                        }
                                        else
                                        {
                                            //Add the information in the collection only if controller side information modified.
                                            if (status_App == CompareResult.Modified)
                                            {
                                                pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                                            }
                                        }

                                        if (pack_Node_Parent.Differences.Count != 0)
                                        {
                                            newProcessorInfo_dueToGroup.Differences.Add(pack_Node_Parent);
                                            isFoundPackOtherThanDualOrTmr = true;
                                        }

                                    }
                                    else
                                    {
                                        // pack_Node_Parent is reset per host, so one error node is
                                        // added per failed host.
                                        if (pack_Node_Parent == null)
                                        {
                                            //Error accessing the manifest file
                                            pack_Node_Parent = new CompareResultNode(localManifestObj.ChannelType, CompareResult.Equal, CompareLevel.NoDiff, "Error occured while getting the tool data", null);
                                            newProcessorInfo_dueToGroup.Differences.Add(pack_Node_Parent);
                                            isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window CSS I/O controller node if some model error occured.
                                        }
                                    }
                                }
                            }

                            if (isFoundPackOtherThanDualOrTmr == true && newProcessorInfo_dueToGroup.Differences.Count != 0)
                            {
                                if (groupName != "Distributed I/O")
                                {
                                    //Node only can be added when STMR node has any information to be displayed
                                    pack_Node_Group.Differences.Add(newProcessorInfo_dueToGroup);
                                }
                                else
                                {
                                    //Add only CSS_Cntrlr to the window
                                    result.Differences.Add(newProcessorInfo_dueToGroup);
                                }
                            }
                        }
                        else
                        {
                            newProcessorInfo_dueToGroup = new CompareResultNode(module.ModuleName, CompareResult.Equal, CompareLevel.NoDiff, false);
                            CompareResultNode commonModuleInfo = new CompareResultNode(UtilResources.AutoReconfigurationNotSupported, CompareResult.Equal, CompareLevel.NoDiff);
                            newProcessorInfo_dueToGroup.Differences.Add(commonModuleInfo);

                            if (groupName != "Distributed I/O")
                            {
                                pack_Node_Group.Differences.Add(newProcessorInfo_dueToGroup);
                            }
                            else
                            {
                                //Add only CSS_Cntrlr to the window
                                result.Differences.Add(newProcessorInfo_dueToGroup);
                            }
                        }

                    }
                    // A group node is added only if it gained children; the Distributed I/O
                    // group's modules were added to result directly.
                    if (pack_Node_Group.Differences.Count != 0)
                    {
                        result.Differences.Add(pack_Node_Group);
                    }
                }

                //If channel is present, collect those ics information that are not present in local manifest.
                if (isRChannelConnected)
                {
                    StringCollection exceptionpack_R = new StringCollection(); //stores the list of hostname in channel r that are not part of manifest(used when diff needs to be shown for controller R)
                    Dictionary<string, CompareResultNode> otherThanManifestPackInfo = new Dictionary<string, CompareResultNode>();
                    // Numbering of unknown packs starts at 1 in this pass, since only R is
                    // scanned.
                    int numOfExceptionPack = 0;
                    int packChannelIndex = 0;
                    foreach (string hostName in channelR_HostWithAcfgPackInfoDict.Keys)
                    {
                        // The same module key as in the three-channel pass: first and third dash
                        // parts when there are exactly three, otherwise the first part.
                        string[] splitHostName = hostName.Split('-');
                        string moduleHostName = null;

                        if (splitHostName != null)
                        {
                            if (splitHostName[0] != null)
                            {
                                moduleHostName = splitHostName[0];
                            }

                            if ((splitHostName.Length == 3) && (splitHostName[2] != null))
                            {
                                moduleHostName = moduleHostName + splitHostName[2];
                            }
                        }
                       
                        IAcfgConfigPackInfo channelR_PackInfo = channelR_HostWithAcfgPackInfoDict[hostName];
                        string unknownPackText = UtilResources.AutoReconfigDiffUnknownPackMsg;

                        // Consecutive hosts with the same module key share one node and get
                        // successive channel labels, R, S then T.
                        if (otherThanManifestPackInfo.ContainsKey(moduleHostName))
                        {
                            pack_Node_Group = otherThanManifestPackInfo[moduleHostName];
                            packChannelIndex++;
                        }
                        else
                        {
                            numOfExceptionPack++;
                            pack_Node_Group = new CompareResultNode(unknownPackText + numOfExceptionPack.ToString(), CompareResult.Modified, CompareLevel.MajorDiff, false);
                            otherThanManifestPackInfo.Add(moduleHostName, pack_Node_Group);
                            packChannelIndex = 0;
                        }

                        channelType = string.Empty;
                        if (packChannelIndex == 0)
                        {
                            channelType = "Channel R";
                        }
                        else if (packChannelIndex == 1)
                        {
                            channelType = "Channel S";
                        }
                        else if (packChannelIndex == 2)
                        {
                            channelType = "Channel T";
                        }

                        pack_Node_Parent = new CompareResultNode(channelType, CompareResult.Modified, CompareLevel.NoDiff);
                        // The local cells are not-present because the manifest has no such host;
                        // the R cells carry the controller's own revisions.
                        paramRevLocal = UtilResources.AutoReconfigDiffNotPresentMsg;
                        appRevLocal = UtilResources.AutoReconfigDiffNotPresentMsg;

                        paramRevChannelR = "PARAM-";
                        paramRevChannelR += channelR_PackInfo.ConfigCompatCode.ToString("00");
                        paramRevChannelR += ".";
                        paramRevChannelR += channelR_PackInfo.ParamRev.ToString("X8");
                        newProcessorInfo_dueToIo = new CompareResultNode(UtilResources.AutoReconfigDiffParamRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, paramRevLocal, paramRevChannelR);
                        appRevChannelR = "APP-" + channelR_PackInfo.ConfigMajorRev.ToString("X8");
                        newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, appRevLocal, appRevChannelR);
                        processorEntryCount = 0;

                        for (; processorEntryCount < channelR_PackInfo.Platforms.Length; processorEntryCount++)
                        {
                            string cntrlrIOPack_ChannelR = channelR_PackInfo.Platforms[processorEntryCount].ModuleType;
                            // With one channel no pairing is needed: each R platform becomes a
                            // hardware-form row listing its base, boot and firmware files.
                            processorInfoNode = new CompareResultNode(UtilResources.AutoReconfigDiffAvailHWFormNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrIOPack_ChannelR, null, null);
                            int fileIndex = 0;
                            for (; fileIndex < channelR_PackInfo.Platforms[processorEntryCount].Files.Length; fileIndex++)
                            {
                                if (channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Base)
                                {
                                    string locPath = channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                    if (locPath.EndsWith(".tgz"))
                                    {
                                        int len = locPath.Length;
                                        locPath = locPath.Remove(len - 4);
                                    }
                                    CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBaseNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, locPath, null, null);
                                    processorInfoNode.Differences.Add(newProcessorInfo1);
                                }

                                if (channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Boot)
                                {
                                    string locPath = channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                    if (locPath.EndsWith(".tgz"))
                                    {
                                        int len = locPath.Length;
                                        locPath = locPath.Remove(len - 4);
                                    }
                                    CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBootNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, locPath, null, null);
                                    processorInfoNode.Differences.Add(newProcessorInfo1);
                                }

                                if (channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Firmware)
                                {
                                    string locPath = channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                    if (locPath.EndsWith(".tgz"))
                                    {
                                        int len = locPath.Length;
                                        locPath = locPath.Remove(len - 4);
                                    }
                                    CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffFirmwareNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, locPath, null, null);
                                    processorInfoNode.Differences.Add(newProcessorInfo1);
                                }
                            }
                            pack_Node_Parent.Differences.Add(processorInfoNode);
                        }
                        pack_Node_Parent.Differences.Add(newProcessorInfo_dueToIo);
                        pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                        pack_Node_Group.Differences.Add(pack_Node_Parent);

                        // Published once per module key, when that key is first seen.
                        if (!exceptionpack_R.Contains(moduleHostName))
                        {
                            exceptionpack_R.Add(moduleHostName);
                            if (pack_Node_Group.Differences.Count != 0)
                            {
                                result.Differences.Add(pack_Node_Group);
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
        /// Performs the comparision for dual
        /// </summary>
        /// <param name="result">Difference result after comparision.</param>
        /// <param name="host_ModuleDetailDict">Module detail at host.</param>
        /// <param name="channelR_HostWithAcfgPackInfoDict">channelR with acfg info.</param>
        /// <param name="channelS_HostWithAcfgPackInfoDict">channelS with acfg info.</param>
        /// <param name="groupName_ModuleDetail_FromDistIO_Dict">Distributed IO with Acfg Info.</param>
        /// <param name="isRChannelConnected">Channel R is connected or not.</param>
        /// <param name="isSChannelConnected">Channel S is connected or not.</param>
        /// <param name="bShowAllInfo">'true' if user wants to get all the information of all processors.</param>
        private void PerformDualAutoConfigComparision(CompareResultNode result, Dictionary<string, ManifestModuleDetail> host_ModuleDetailDict, Dictionary<string, IAcfgConfigPackInfo> channelR_HostWithAcfgPackInfoDict,
            Dictionary<string, IAcfgConfigPackInfo> channelS_HostWithAcfgPackInfoDict, Dictionary<string, IList<ConfigModuleDetail>> groupName_ModuleDetail_FromDistIO_Dict,
            bool isRChannelConnected, bool isSChannelConnected, bool bShowAllInfo)
        {

            // The same structure as the three-channel pass with R and S columns and null for T.
            ManifestModuleDetail localManifestObj = null;
            IAcfgConfigPackInfo cntrlrChannelRManifestObj = null;
            IAcfgConfigPackInfo cntrlrChannelSManifestObj = null;
            CompareResultNode pack_Node_Group = null;
            CompareResultNode pack_Node_Parent = null;
            CompareResultNode newProcessorInfo_dueToIo = null;
            CompareResultNode newProcessorInfo_dueToCntrlr = null;
            CompareResult status_Param = CompareResult.Equal;
            CompareResult status_App = CompareResult.Equal;
            string paramRevLocal = string.Empty;
            string paramRevChannelR = string.Empty;
            string paramRevChannelS = string.Empty;
            string appRevLocal = string.Empty;
            string appRevChannelR = string.Empty;
            string appRevChannelS = string.Empty;

            try
            {
                bool isFoundPackOtherThanDualOrTmr;
                bool isRChannelPackFound, isSChannelPackFound;
                IList<ConfigModuleDetail> moduleListUnderGroup;
                bool packHavingAutoReconfig;
                string channelType;
                int processorEntryCount;
                int processorCount;
                CompareResultNode newProcessorInfo_dueToGroup;
                CompareResultNode processorInfoNode;

                //Iterate through the module collection to retrive the details of host
                foreach (string groupName in groupName_ModuleDetail_FromDistIO_Dict.Keys) //get the group index like 1,2 etc...
                {
                    // Per-group state is reset here; the per-host values are reset again inside
                    // the host loop.
                    isFoundPackOtherThanDualOrTmr = false;//Used as force fully display window css I/O controller node if some model error occured.
                    isRChannelPackFound = false;
                    isSChannelPackFound = false;
                    //Created the differences results node for base, boot and firmware
                    pack_Node_Group = new CompareResultNode(groupName, CompareResult.Equal, CompareLevel.NoDiff, true);
                    moduleListUnderGroup = groupName_ModuleDetail_FromDistIO_Dict[groupName]; //Collect the module under a group

                    //for base, boot and firmware
                    foreach (ConfigModuleDetail module in moduleListUnderGroup)
                    {
                        if (module.SupportsAutoReconfig)
                        {
                            //when module is like DualCntrlrl, TMRCntrlr
                            isFoundPackOtherThanDualOrTmr = false;
                            packHavingAutoReconfig = false;
                            pack_Node_Parent = null;
                            newProcessorInfo_dueToGroup = new CompareResultNode(module.ModuleName, CompareResult.Equal, CompareLevel.NoDiff, false);

                            foreach (string eachHost in module.HostNames)
                            {
                                paramRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                paramRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                cntrlrChannelRManifestObj = null;
                                cntrlrChannelSManifestObj = null;
                                packHavingAutoReconfig = false;
                                isRChannelPackFound = false;
                                isSChannelPackFound = false;
                                pack_Node_Parent = null;
                                status_Param = CompareResult.Equal;
                                status_App = CompareResult.Equal;

                                //check wheather the host is there
                                if (host_ModuleDetailDict.ContainsKey(eachHost))
                                {
                                    localManifestObj = host_ModuleDetailDict[eachHost]; //collect the host index from manifest

                                    //Whenever manifest file read successfully it moves on, otherwise it just shows already got error message.
                                    if (!localManifestObj.ManifestFileReadFailed)
                                    {
                                        paramRevLocal = localManifestObj.ParamRev;
                                        appRevLocal = localManifestObj.AppRev;

                                        // Channel R follows the same steps as in the three-channel
                                        // pass.
                                        if (isRChannelConnected)
                                        {
                                            paramRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            appRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            if (channelR_HostWithAcfgPackInfoDict.ContainsKey(eachHost))
                                            {
                                                cntrlrChannelRManifestObj = channelR_HostWithAcfgPackInfoDict[eachHost];
                                                CompareParamRevsOfPacks(localManifestObj, cntrlrChannelRManifestObj, ref paramRevLocal, ref paramRevChannelR, isRChannelConnected);
                                                CompareAppRevsOfPacks(localManifestObj, cntrlrChannelRManifestObj, ref appRevLocal, ref appRevChannelR, isRChannelConnected);
                                                if (bShowAllInfo)
                                                {
                                                    //flag for not forming the above module result as no modified status
                                                    //set to true as user wants to see entire list of information
                                                    if (paramRevLocal != paramRevChannelR)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        status_Param = CompareResult.Equal;
                                                        paramRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelR)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                    packHavingAutoReconfig = true;
                                                }
                                                else
                                                {
                                                    if (paramRevLocal != paramRevChannelR)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                        packHavingAutoReconfig = true;
                                                    }
                                                    else
                                                    {
                                                        paramRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelR)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelR = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }
                                                }
                                                // R is marked found and the host removed, so it is
                                                // not reported again as an unknown R pack.
                                                isRChannelPackFound = true;
                                                channelR_HostWithAcfgPackInfoDict.Remove(eachHost);
                                            }
                                            else
                                            {
                                                paramRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                appRevChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                packHavingAutoReconfig = true;
                                                status_Param = CompareResult.Modified;
                                                status_App = CompareResult.Modified;
                                            }
                                        }
                                        else
                                        {
                                            paramRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            appRevChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                            packHavingAutoReconfig = true;
                                            status_Param = CompareResult.Modified;
                                            status_App = CompareResult.Modified;
                                        }

                                        // Channel S follows; a difference found on R keeps the
                                        // status Modified even when S matches.
                                        if (isSChannelConnected)
                                        {
                                            paramRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            appRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            if (channelS_HostWithAcfgPackInfoDict.ContainsKey(eachHost))
                                            {
                                                cntrlrChannelSManifestObj = channelS_HostWithAcfgPackInfoDict[eachHost];
                                                CompareParamRevsOfPacks(localManifestObj, cntrlrChannelSManifestObj, ref paramRevLocal, ref paramRevChannelS, isSChannelConnected);
                                                CompareAppRevsOfPacks(localManifestObj, cntrlrChannelSManifestObj, ref appRevLocal, ref appRevChannelS, isSChannelConnected);
                                                if (bShowAllInfo)
                                                {
                                                    //flag for not forming the above module result as no modified status
                                                    //set to true as user wants to see entire list of information
                                                    if (paramRevLocal != paramRevChannelS)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        paramRevChannelS = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelS)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelS = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }
                                                    isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                    packHavingAutoReconfig = true;
                                                }
                                                else
                                                {
                                                    if (paramRevLocal != paramRevChannelS)
                                                    {
                                                        status_Param = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                        packHavingAutoReconfig = true;
                                                    }
                                                    else
                                                    {
                                                        paramRevChannelS = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }

                                                    if (appRevLocal != appRevChannelS)
                                                    {
                                                        status_App = CompareResult.Modified;
                                                        isFoundPackOtherThanDualOrTmr = true;
                                                    }
                                                    else
                                                    {
                                                        appRevChannelS = UtilResources.AutoReconfigDiffEqualMsg;
                                                    }
                                                }
                                                isSChannelPackFound = true;
                                                channelS_HostWithAcfgPackInfoDict.Remove(eachHost);
                                            }
                                            else
                                            {
                                                paramRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                appRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                                packHavingAutoReconfig = true;
                                                status_Param = CompareResult.Modified;
                                                status_App = CompareResult.Modified;
                                            }
                                        }
                                        else
                                        {
                                            paramRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            appRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                            isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                            packHavingAutoReconfig = true;
                                            status_Param = CompareResult.Modified;
                                            status_App = CompareResult.Modified;
                                        }

                                        //Perform comparision and create the result node
                                        if (packHavingAutoReconfig)
                                        {
                                            // The T cell is passed as null, so the two-channel
                                            // rows have no third value.
                                            newProcessorInfo_dueToIo = new CompareResultNode(UtilResources.AutoReconfigDiffParamRevNodeText, status_Param, CompareLevel.NoDiff, paramRevLocal, paramRevChannelR, paramRevChannelS, null);
                                        }

                                        if (bShowAllInfo)
                                        {
                                            newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, status_App, CompareLevel.NoDiff, appRevLocal, appRevChannelR, appRevChannelS, null);
                                        }
                                        else
                                        {
                                            if (status_App == CompareResult.Modified)
                                            {
                                                newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, status_App, CompareLevel.NoDiff, appRevLocal, appRevChannelR, appRevChannelS, null);
                                            }
                                        }

                                        channelType = localManifestObj.ChannelType;

                                        if (pack_Node_Parent == null)
                                        {
                                            pack_Node_Parent = new CompareResultNode(channelType, CompareResult.Equal, CompareLevel.NoDiff);
                                        }

                                        processorEntryCount = 0;
                                        for (; processorEntryCount < localManifestObj.ProcessorName.Length; processorEntryCount++)
                                        {
                                            string locIOPack = localManifestObj.ProcessorName[processorEntryCount].Module;
                                            string cntrlrIOPack_ChannelR = string.Empty;
                                            string selectedLocIOPackModuleType = localManifestObj.ActiveModuleType;
                                            string moduleWithModuleTypeString = string.Empty;
                                            if (selectedLocIOPackModuleType == locIOPack)
                                            {
                                                moduleWithModuleTypeString = UtilResources.AutoReconfigDiffSelHWFormNodeText;
                                            }
                                            else
                                            {
                                                moduleWithModuleTypeString = UtilResources.AutoReconfigDiffAvailHWFormNodeText;
                                            }

                                            if (!isRChannelPackFound) //means the controller data not present
                                            {
                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }
                                            if (isRChannelConnected && isRChannelPackFound)
                                            {
                                                if (cntrlrChannelRManifestObj != null && cntrlrChannelRManifestObj.Platforms != null)
                                                {
                                                    if (cntrlrChannelRManifestObj.Platforms.Length > 0)
                                                    {
                                                        for (int platformIndex = 0; platformIndex < cntrlrChannelRManifestObj.Platforms.Length; platformIndex++)
                                                        {
                                                            cntrlrIOPack_ChannelR = cntrlrChannelRManifestObj.Platforms[platformIndex].ModuleType;
                                                            if (locIOPack == cntrlrIOPack_ChannelR)
                                                            {
                                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffPresentMsg;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                    }
                                                }
                                                else
                                                {
                                                    cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                }
                                            }
                                            else if (!isRChannelConnected) //means the host is not connected so controller data not present
                                            {
                                                cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }

                                            string cntrlrIOPack_ChannelS = string.Empty;
                                            if (!isSChannelPackFound) //means the controller data not present
                                            {
                                                cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }
                                            if (isSChannelConnected && isSChannelPackFound)
                                            {
                                                if (cntrlrChannelSManifestObj != null && cntrlrChannelSManifestObj.Platforms != null)
                                                {
                                                    if (cntrlrChannelSManifestObj.Platforms.Length > 0)
                                                    {
                                                        for (int platformIndex = 0; platformIndex < cntrlrChannelSManifestObj.Platforms.Length; platformIndex++)
                                                        {
                                                            cntrlrIOPack_ChannelS = cntrlrChannelSManifestObj.Platforms[platformIndex].ModuleType;
                                                            if (locIOPack == cntrlrIOPack_ChannelS)
                                                            {
                                                                cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffPresentMsg;
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                    }
                                                }
                                                else
                                                {
                                                    cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                }
                                            }
                                            else if (!isSChannelConnected) //means the host is not connected so controller data not present
                                            {
                                                cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                                isFoundPackOtherThanDualOrTmr = true;
                                            }

                                            processorCount = localManifestObj.ProcessorName.Length;
                                            //set the module name
                                            processorInfoNode = new CompareResultNode(moduleWithModuleTypeString, CompareResult.Equal, CompareLevel.MinorDiff, locIOPack, cntrlrIOPack_ChannelR, cntrlrIOPack_ChannelS, null);
                                            string boot = localManifestObj.ProcessorName[processorEntryCount].Boot;
                                            if (boot.EndsWith(".tgz"))
                                            {
                                                int len = boot.Length;
                                                boot = boot.Remove(len - 4);
                                            }
                                            // With showSingleController false on a Duplex device,
                                            // CompareProcessorBootBaseFirm fills the R and S
                                            // cells. The T arguments are not queried because the
                                            // device is not TMR.
                                            CompareProcessorBootBaseFirm(processorInfoNode, processorCount, eachHost, cntrlrChannelRManifestObj, isRChannelConnected, cntrlrChannelSManifestObj, isSChannelConnected, null, false, locIOPack, boot, FileType.Boot, bShowAllInfo, false);
                                            string base_val = localManifestObj.ProcessorName[processorEntryCount].Base;
                                            if (base_val.EndsWith(".tgz"))
                                            {
                                                int len = base_val.Length;
                                                base_val = base_val.Remove(len - 4);
                                            }
                                            CompareProcessorBootBaseFirm(processorInfoNode, processorCount, eachHost, cntrlrChannelRManifestObj, isRChannelConnected, cntrlrChannelSManifestObj, isSChannelConnected, null, false, locIOPack, base_val, FileType.Base, bShowAllInfo, false);
                                            string firm = localManifestObj.ProcessorName[processorEntryCount].Firm;
                                            if (firm.EndsWith(".tgz"))
                                            {
                                                int len = firm.Length;
                                                firm = firm.Remove(len - 4);
                                            }
                                            CompareProcessorBootBaseFirm(processorInfoNode, processorCount, eachHost, cntrlrChannelRManifestObj, isRChannelConnected, cntrlrChannelSManifestObj, isSChannelConnected, null, false, locIOPack, firm, FileType.Firmware, bShowAllInfo, false);
                                            if (processorInfoNode.Differences.Count != 0)
                                            {
                                                pack_Node_Parent.Differences.Add(processorInfoNode);
                                            }
                                        }
                                        if (packHavingAutoReconfig)
                                        {
                                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToIo);
                                        }
                                        //Add the information in the collection only if user wants to display all the information.
                                        if (bShowAllInfo) 
                                        {
                                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                                        }
                                        else
                                        {
                                            //Add the information in the collection only if controller side information modified.
                                            if (status_App == CompareResult.Modified)
                                            {
                                                pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                                            }
                                        }
                                        
                                        // A channel node with no rows is not attached, so fully
                                        // equal hosts vanish in diff-only mode.
                                        if (pack_Node_Parent.Differences.Count != 0)
                                        {
                                            newProcessorInfo_dueToGroup.Differences.Add(pack_Node_Parent);
                                            isFoundPackOtherThanDualOrTmr = true;
                                        }

                                    }
                                    else
                                    {
                                        // pack_Node_Parent is null at this point for every host,
                                        // so each failed host gets one error node.
                                        if (pack_Node_Parent == null)
                                        {
                                            //Error accessing the manifest file
                                            pack_Node_Parent = new CompareResultNode(localManifestObj.ChannelType, CompareResult.Equal, CompareLevel.NoDiff, "Error occured while getting the tool data", null);
                                            newProcessorInfo_dueToGroup.Differences.Add(pack_Node_Parent);
                                            isFoundPackOtherThanDualOrTmr = true; //Used as force fully display window css I/O controller node if some model error occured.
                                        }
                                    }
                                }
                            }

                            // Module nodes are published under the same rule as in the other
                            // passes.
                            if (isFoundPackOtherThanDualOrTmr == true && newProcessorInfo_dueToGroup.Differences.Count != 0)
                            {
                                if (groupName != "Distributed I/O")
                                {
                                    //Node only to be added when STMR node has some information to be displayed
                                    pack_Node_Group.Differences.Add(newProcessorInfo_dueToGroup);
                                }
                                else
                                {
                                    //Add only CSS_Cntrlr to the window
                                    result.Differences.Add(newProcessorInfo_dueToGroup);
                                }
                            }
                        }
                        else
                        {
                            newProcessorInfo_dueToGroup = new CompareResultNode(module.ModuleName, CompareResult.Equal, CompareLevel.NoDiff, false);
                            CompareResultNode commonModuleInfo = new CompareResultNode(UtilResources.AutoReconfigurationNotSupported, CompareResult.Equal, CompareLevel.NoDiff);
                            newProcessorInfo_dueToGroup.Differences.Add(commonModuleInfo);

                            if (groupName != "Distributed I/O")
                            {
                                //Node only to be added when STMR node has some information to be displayed
                                pack_Node_Group.Differences.Add(newProcessorInfo_dueToGroup);
                            }
                            else
                            {
                                //Add only CSS_Cntrlr to the window
                                result.Differences.Add(newProcessorInfo_dueToGroup);
                            }
                        }

                    }
                    // A group node is added only if it gained children.
                    if (pack_Node_Group.Differences.Count != 0)
                    {
                        result.Differences.Add(pack_Node_Group);
                    }
                }

                // This is always true when CompareAutoReConfigInfo calls this pass. The
                // unknown-pack sections follow.
                if (m_Device.Redundancy == ControllerRedundancy.Duplex)
                {
                    string unknownPackText = UtilResources.AutoReconfigDiffUnknownPackMsg;
                    // The local cells are fixed at not-present for every unknown pack.
                    paramRevLocal = UtilResources.AutoReconfigDiffNotPresentMsg;
                    appRevLocal = UtilResources.AutoReconfigDiffNotPresentMsg;
                    string eachHostname = string.Empty;
                    paramRevChannelR = string.Empty;
                    appRevChannelR = string.Empty;
                    string colourCntrlrIoPack_ChannelS = string.Empty;
                    paramRevChannelS = string.Empty;
                    appRevChannelS = string.Empty;
                    isSChannelPackFound = false;
                    // Shared by the R and S sections so unknown packs are numbered continuously.
                    int numOfExceptionPack = 0;

                    //If channel r is present, collect those ics information that are not present in local manifest.
                    if (isRChannelConnected)
                    {
                        StringCollection exceptionpack_R = new StringCollection(); //stores the list of hostname in channel r that are not part of manifest(used when diff needs to be shown for controller R)
                        Dictionary<string, CompareResultNode> otherThanManifestPackInfo = new Dictionary<string, CompareResultNode>();
                        int packChannelIndex = 0;
                        foreach (string hostName in channelR_HostWithAcfgPackInfoDict.Keys)
                        {
                            string[] splitHostName = hostName.Split('-');
                            string moduleHostName = null;

                            if (splitHostName != null)
                            {
                                if (splitHostName[0] != null)
                                {
                                    moduleHostName = splitHostName[0];
                                }

                                if ((splitHostName.Length == 3) && (splitHostName[2] != null))
                                {
                                    moduleHostName = moduleHostName + splitHostName[2];
                                }
                            }

                            IAcfgConfigPackInfo channelR_PackInfo = channelR_HostWithAcfgPackInfoDict[hostName];
                            IAcfgConfigPackInfo channelS_PackInfo = null;
                            isSChannelPackFound = false;

                            eachHostname = channelR_PackInfo.HostName;
                            paramRevChannelR = "PARAM-";
                            paramRevChannelR += channelR_PackInfo.ConfigCompatCode.ToString("00");
                            paramRevChannelR += ".";
                            paramRevChannelR += channelR_PackInfo.ParamRev.ToString("X8");
                            appRevChannelR = "APP-" + channelR_PackInfo.ConfigMajorRev.ToString("X8");

                            // Consecutive keys with the same module key share one node and are
                            // labelled R, S, T in turn.
                            if (otherThanManifestPackInfo.ContainsKey(moduleHostName))
                            {
                                pack_Node_Group = otherThanManifestPackInfo[moduleHostName];
                                packChannelIndex++;
                            }
                            else
                            {
                                numOfExceptionPack++;
                                pack_Node_Group = new CompareResultNode(unknownPackText + numOfExceptionPack.ToString(), CompareResult.Modified, CompareLevel.MajorDiff, false);
                                otherThanManifestPackInfo.Add(moduleHostName, pack_Node_Group);
                                packChannelIndex = 0;
                            }

                            // The dash offset of the R host name is reused to cut the S host name
                            // to three characters.
                            int index = eachHostname.IndexOf("-");
                            channelType = string.Empty;

                            if (packChannelIndex == 0)
                            {
                                channelType = "Channel R";
                            }
                            else if (packChannelIndex == 1)
                            {
                                channelType = "Channel S";
                            }
                            else if (packChannelIndex == 2)
                            {
                                channelType = "Channel T";
                            }

                            // A hit on S under the same full host name is removed below, so the S
                            // section does not report it again.
                            if (isSChannelConnected)
                            {
                                if (channelS_HostWithAcfgPackInfoDict.ContainsKey(hostName))
                                {
                                    isSChannelPackFound = true;
                                }
                                else
                                {
                                    colourCntrlrIoPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    paramRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    appRevChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                }
                            }

                            if (isSChannelConnected)
                            {
                                if (isSChannelPackFound)
                                {
                                    channelS_PackInfo = channelS_HostWithAcfgPackInfoDict[hostName];
                                    channelS_HostWithAcfgPackInfoDict.Remove(hostName);

                                    //hostname
                                    colourCntrlrIoPack_ChannelS = channelS_PackInfo.HostName;
                                    colourCntrlrIoPack_ChannelS = colourCntrlrIoPack_ChannelS.Substring(index + 1);
                                    colourCntrlrIoPack_ChannelS = colourCntrlrIoPack_ChannelS.Substring(0, 3);
                                    //param
                                    paramRevChannelS = "PARAM-";
                                    paramRevChannelS += channelS_PackInfo.ConfigCompatCode.ToString("00");
                                    paramRevChannelS += ".";
                                    paramRevChannelS += channelS_PackInfo.ParamRev.ToString("X8");
                                    //app
                                    appRevChannelS = "APP-" + channelS_PackInfo.ConfigMajorRev.ToString("X8");
                                }
                            }
                            else
                            {
                                colourCntrlrIoPack_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                paramRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                appRevChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                            }

                            // The channel node and both revision rows are Modified at MajorDiff
                            // with local not-present cells.
                            pack_Node_Parent = new CompareResultNode(channelType, CompareResult.Modified, CompareLevel.NoDiff);
                            newProcessorInfo_dueToIo = new CompareResultNode(UtilResources.AutoReconfigDiffParamRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, paramRevLocal, paramRevChannelR, paramRevChannelS, null);
                            newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, appRevLocal, appRevChannelR, appRevChannelS, null);
                            processorEntryCount = 0;

                            // R and S platforms and files are paired by position. An S pack with
                            // fewer platforms gets not-present cells for the extra R platforms.
                            for (; processorEntryCount < channelR_PackInfo.Platforms.Length; processorEntryCount++)
                            {
                                string cntrlrIOPack_ChannelR = channelR_PackInfo.Platforms[processorEntryCount].ModuleType;
                                string cntrlrIOPack_ChannelS = string.Empty;
                                if (isSChannelConnected)
                                {
                                    if (isSChannelPackFound)
                                    {
                                        if (channelS_PackInfo.Platforms.Length > processorEntryCount)
                                        {
                                            cntrlrIOPack_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].ModuleType;
                                        }
                                        else
                                        {
                                            cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                        }
                                    }
                                    else
                                    {
                                        cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                    }
                                }
                                else
                                {
                                    cntrlrIOPack_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                }

                                // The hardware-form row shows R's module type beside the S module
                                // type at the same position.
                                processorInfoNode = new CompareResultNode(UtilResources.AutoReconfigDiffAvailHWFormNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrIOPack_ChannelR, cntrlrIOPack_ChannelS, null);
                                int fileIndex = 0;
                                for (; fileIndex < channelR_PackInfo.Platforms[processorEntryCount].Files.Length; fileIndex++)
                                {
                                    if (channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Base)
                                    {
                                        string cntrlrPath_ChannelS = string.Empty;
                                        string locPath = channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (locPath.EndsWith(".tgz"))
                                        {
                                            int len = locPath.Length;
                                            locPath = locPath.Remove(len - 4);
                                        }
                                        if (isSChannelConnected)
                                        {
                                            if (isSChannelPackFound)
                                            {
                                                if (channelS_PackInfo.Platforms.Length > processorEntryCount)
                                                {
                                                    cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                    if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                                    {
                                                        int len = cntrlrPath_ChannelS.Length;
                                                        cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                                    }
                                                }
                                                else
                                                {
                                                    cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBaseNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, locPath, cntrlrPath_ChannelS, null);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }

                                    if (channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Boot)
                                    {
                                        string cntrlrPath_ChannelS = string.Empty;
                                        string locPath = channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (locPath.EndsWith(".tgz"))
                                        {
                                            int len = locPath.Length;
                                            locPath = locPath.Remove(len - 4);
                                        }
                                        if (isSChannelConnected)
                                        {
                                            if (isSChannelPackFound)
                                            {
                                                if (channelS_PackInfo.Platforms.Length > processorEntryCount)
                                                {
                                                    cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                    if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                                    {
                                                        int len = cntrlrPath_ChannelS.Length;
                                                        cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                                    }
                                                }
                                                else
                                                {
                                                    cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBootNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, locPath, cntrlrPath_ChannelS, null);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }

                                    if (channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Firmware)
                                    {
                                        string locPath = channelR_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        string cntrlrPath_ChannelS = string.Empty;
                                        if (locPath.EndsWith(".tgz"))
                                        {
                                            int len = locPath.Length;
                                            locPath = locPath.Remove(len - 4);
                                        }
                                        if (isSChannelConnected)
                                        {
                                            if (isSChannelPackFound)
                                            {
                                                if (channelS_PackInfo.Platforms.Length > processorEntryCount)
                                                {
                                                    cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                                    if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                                    {
                                                        int len = cntrlrPath_ChannelS.Length;
                                                        cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                                    }
                                                }
                                                else
                                                {
                                                    cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                                }
                                            }
                                            else
                                            {
                                                cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffNotPresentMsg;
                                            }
                                        }
                                        else
                                        {
                                            cntrlrPath_ChannelS = UtilResources.AutoReconfigDiffConnectionFailMsg;
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffFirmwareNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, locPath, cntrlrPath_ChannelS, null);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }
                                }
                                pack_Node_Parent.Differences.Add(processorInfoNode);
                            }
                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToIo);
                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                            pack_Node_Group.Differences.Add(pack_Node_Parent);

                            // The node is added to result only when its module key is first seen.
                            if (!exceptionpack_R.Contains(moduleHostName))
                            {
                                exceptionpack_R.Add(moduleHostName);
                                if (pack_Node_Group.Differences.Count != 0)
                                {
                                    result.Differences.Add(pack_Node_Group);
                                }
                            }
                        }
                    }

                    //If channel s is present, collect those ics information that are not present in local manifest.
                    if (isSChannelConnected)
                    {
                        StringCollection exceptionpack_S = new StringCollection(); //stores the list of hostname in channel s that are not part of manifest

                        Dictionary<string, CompareResultNode> otherThanManifestPackInfo = new Dictionary<string, CompareResultNode>();
                        int packChannelIndex = 0;
                        foreach (string hostName in channelS_HostWithAcfgPackInfoDict.Keys)
                        {
                            string[] splitHostName = hostName.Split('-');
                            string moduleHostName = null;

                            if (splitHostName != null)
                            {
                                if (splitHostName[0] != null)
                                {
                                    moduleHostName = splitHostName[0];
                                }

                                if ((splitHostName.Length == 3) && (splitHostName[2] != null))
                                {
                                    moduleHostName = moduleHostName + splitHostName[2];
                                }
                            }

                            // Only S hosts not consumed by the R section remain.
                            IAcfgConfigPackInfo channelS_PackInfo = channelS_HostWithAcfgPackInfoDict[hostName];

                            paramRevChannelS = "PARAM-";
                            paramRevChannelS += channelS_PackInfo.ConfigCompatCode.ToString("00");
                            paramRevChannelS += ".";
                            paramRevChannelS += channelS_PackInfo.ParamRev.ToString("X8");
                            appRevChannelS = "APP-" + channelS_PackInfo.ConfigMajorRev.ToString("X8");

                            if (otherThanManifestPackInfo.ContainsKey(moduleHostName))
                            {
                                pack_Node_Group = otherThanManifestPackInfo[moduleHostName];
                                packChannelIndex++;
                            }
                            else
                            {
                                numOfExceptionPack++;
                                // The number is concatenated directly, which gives the same text
                                // as calling ToString on it.
                                pack_Node_Group = new CompareResultNode(unknownPackText + numOfExceptionPack, CompareResult.Modified, CompareLevel.MajorDiff, false);
                                otherThanManifestPackInfo.Add(moduleHostName, pack_Node_Group);
                                packChannelIndex = 0;
                            }

                            channelType = string.Empty;
                            if (packChannelIndex == 0)
                            {
                                channelType = "Channel R";
                            }
                            else if (packChannelIndex == 1)
                            {
                                channelType = "Channel S";
                            }
                            else if (packChannelIndex == 2)
                            {
                                channelType = "Channel T";
                            }

                            pack_Node_Parent = new CompareResultNode(channelType, CompareResult.Modified, CompareLevel.NoDiff);
                            // The R cells are fixed not-present whatever R's connection state,
                            // since no R pack has this host name.
                            newProcessorInfo_dueToIo = new CompareResultNode(UtilResources.AutoReconfigDiffParamRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, paramRevLocal, UtilResources.AutoReconfigDiffNotPresentMsg, paramRevChannelS, null);
                            newProcessorInfo_dueToCntrlr = new CompareResultNode(UtilResources.AutoReconfigDiffAppRevNodeText, CompareResult.Modified, CompareLevel.MajorDiff, appRevLocal, UtilResources.AutoReconfigDiffNotPresentMsg, appRevChannelS, null);
                            processorEntryCount = 0;

                            // Each S platform becomes a hardware-form row with a not-present R
                            // cell and its own files beneath.
                            for (; processorEntryCount < channelS_PackInfo.Platforms.Length; processorEntryCount++)
                            {
                                string cntrlrIOPack_ChannelR = UtilResources.AutoReconfigDiffNotPresentMsg;
                                string cntrlrIOPack_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].ModuleType;
                                processorInfoNode = new CompareResultNode(UtilResources.AutoReconfigDiffAvailHWFormNodeText, CompareResult.Modified, CompareLevel.MajorDiff, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrIOPack_ChannelR, cntrlrIOPack_ChannelS, null);
                                int fileIndex = 0;
                                for (; fileIndex < channelS_PackInfo.Platforms[processorEntryCount].Files.Length; fileIndex++)
                                {
                                    if (channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Base)
                                    {
                                        string locPath = UtilResources.AutoReconfigDiffNotPresentMsg;
                                        string cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                        {
                                            int len = cntrlrPath_ChannelS.Length;
                                            cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBaseNodeText, CompareResult.Modified, CompareLevel.MajorDiff, locPath, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrPath_ChannelS, null);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }

                                    if (channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Boot)
                                    {
                                        string locPath = UtilResources.AutoReconfigDiffNotPresentMsg;
                                        string cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                        {
                                            int len = cntrlrPath_ChannelS.Length;
                                            cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffBootNodeText, CompareResult.Modified, CompareLevel.MajorDiff, locPath, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrPath_ChannelS, null);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }

                                    if (channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Type == FileType.Firmware)
                                    {
                                        string locPath = UtilResources.AutoReconfigDiffNotPresentMsg;
                                        string cntrlrPath_ChannelS = channelS_PackInfo.Platforms[processorEntryCount].Files[fileIndex].Name;
                                        if (cntrlrPath_ChannelS.EndsWith(".tgz"))
                                        {
                                            int len = cntrlrPath_ChannelS.Length;
                                            cntrlrPath_ChannelS = cntrlrPath_ChannelS.Remove(len - 4);
                                        }
                                        CompareResultNode newProcessorInfo1 = new CompareResultNode(UtilResources.AutoReconfigDiffFirmwareNodeText, CompareResult.Modified, CompareLevel.MajorDiff, locPath, UtilResources.AutoReconfigDiffNotPresentMsg, cntrlrPath_ChannelS, null);
                                        processorInfoNode.Differences.Add(newProcessorInfo1);
                                    }
                                }
                                pack_Node_Parent.Differences.Add(processorInfoNode);
                            }
                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToIo);
                            pack_Node_Parent.Differences.Add(newProcessorInfo_dueToCntrlr);
                            pack_Node_Group.Differences.Add(pack_Node_Parent);

                            // Published once per module key, as in the R section.
                            if (!exceptionpack_S.Contains(moduleHostName))
                            {
                                exceptionpack_S.Add(moduleHostName);
                                if (pack_Node_Group.Differences.Count != 0)
                                {
                                    result.Differences.Add(pack_Node_Group);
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
        /// Once the channel information retrived, those i/o packs will be compared with controller side
        /// </summary>
        /// <param name="localManifestObj"></param>
        /// <param name="cntrlrManifestObj"></param>
        /// <param name="locIOPack"></param>
        /// <param name="cntrlrIOPack"></param>
        /// <param name="IsConnectedToController"></param>
        private void CompareIOPackWithController(ManifestModuleDetail localManifestObj, IAcfgConfigPackInfo cntrlrManifestObj, ref string locIOPack, ref string cntrlrIOPack, bool IsConnectedToController)
        {
            // Sets the local cell to the manifest's active module and the controller cell to the
            // controller's ActiveModuleType, or to connection-failure text when not connected; it
            // compares nothing itself.
            locIOPack = localManifestObj.ActiveModuleType;
            if (IsConnectedToController)
            {
                cntrlrIOPack = cntrlrManifestObj.ActiveModuleType;
            }
            else
            {
                cntrlrIOPack = UtilResources.AutoReconfigDiffConnectionFailMsg;
            }
        }

        /// <summary>
        /// Used to compare the param revision between local manifest and controller acfg output info
        /// </summary>
        /// <param name="localManifestObj"></param>
        /// <param name="cntrlrManifestObj"></param>
        /// <param name="localParamRev"></param>
        /// <param name="cntrlrParamRev"></param>
        /// <param name="IsConnectedToController"></param>
        private void CompareParamRevsOfPacks(ManifestModuleDetail localManifestObj, IAcfgConfigPackInfo cntrlrManifestObj, ref string localParamRev, ref string cntrlrParamRev, bool IsConnectedToController)
        {
            // Formats only, and the callers compare. The local value is reset from the manifest
            // detail on every call.
            localParamRev = localManifestObj.ParamRev;
            if (IsConnectedToController)
            {
                string paramRev_New1 = "PARAM-";
                // Example: compat code 7 and ParamRev 0xAB give PARAM-07.000000AB, the same shape
                // GetParamRevOfPack builds for the local side.
                paramRev_New1 += cntrlrManifestObj.ConfigCompatCode.ToString("00");
                paramRev_New1 += ".";
                paramRev_New1 += cntrlrManifestObj.ParamRev.ToString("X8");
                cntrlrParamRev = paramRev_New1;
            }
            else
            {
                // Every caller invokes this only after seeing its channel connected, so the flag
                // is true there; a false flag would yield the connection-failure text.
                cntrlrParamRev = UtilResources.AutoReconfigDiffConnectionFailMsg;
            }
        }

        /// <summary>
        /// Used to compare the app revision between local manifest and controller acfg output info
        /// </summary>
        /// <param name="localManifestObj"></param>
        /// <param name="cntrlrManifestObj"></param>
        /// <param name="localAppRev"></param>
        /// <param name="cntrlrAppRev"></param>
        /// <param name="IsConnectedToController"></param>
        private void CompareAppRevsOfPacks(ManifestModuleDetail localManifestObj, IAcfgConfigPackInfo cntrlrManifestObj, ref string localAppRev, ref string cntrlrAppRev, bool IsConnectedToController)
        {
            // As with the parameter revision, the local value is reset from the manifest detail
            // and only the controller side is formatted.
            localAppRev = localManifestObj.AppRev;
            if (IsConnectedToController)
            {
                string appRev_New = "APP-";
                // Example: ConfigMajorRev 0x10 gives APP-00000010, comparable with the string
                // GetAppRevOfPack builds.
                appRev_New += cntrlrManifestObj.ConfigMajorRev.ToString("X8");
                cntrlrAppRev = appRev_New;
            }
            else
            {
                cntrlrAppRev = UtilResources.AutoReconfigDiffConnectionFailMsg;
            }
        }

        /// <summary>
        /// Get the value for requested type from manifest.
        /// </summary>
        /// <param name="cntrlrManifestObj"></param>
        /// <param name="isCntrlrConnected"></param>
        /// <param name="processorEntryCount"></param>
        /// <param name="hostName"></param>
        /// <param name="module"></param>
        /// <param name="basebootFirm"></param>
        /// <param name="typeOfFile"></param>
        /// <param name="bShowFullReport"></param>
        /// <param name="showSingleController"></param>
        /// <param name="modifiedStatus"></param>
        /// <param name="nodeRequired"></param>
        /// <returns>value for the type</returns>
        private string GetRequestedFileTypeValueFromController(IAcfgConfigPackInfo cntrlrManifestObj, bool isCntrlrConnected, int processorEntryCount,
            string hostName, string module, string basebootFirm, FileType typeOfFile, bool bShowFullReport, bool showSingleController,
            out bool modifiedStatus, out bool nodeRequired)
        {
            // Returns the cell for one channel and one file type. Through the out flags it tells
            // the caller whether that cell differs from the local value and whether a row should
            // be shown.
            nodeRequired = false;
            modifiedStatus = false;
            string retVal = UtilResources.AutoReconfigDiffConnectionFailMsg;
            bool retFlag = false;

            if (isCntrlrConnected)
            {
                // Connected: the cell defaults to not-present until a platform of the same module
                // type with a file of the requested type is found.
                retVal = UtilResources.AutoReconfigDiffNotPresentMsg;
                if (cntrlrManifestObj != null)
                {
                    // The search stops at the first platform whose ModuleType equals module and
                    // which has a file of typeOfFile. Platforms of other module types are passed
                    // over.
                    for (int platformIndex = 0; platformIndex < cntrlrManifestObj.Platforms.Length; platformIndex++)
                    {
                        for (int fileIndex = 0; fileIndex < cntrlrManifestObj.Platforms[platformIndex].Files.Length; fileIndex++)
                        {
                            if (cntrlrManifestObj.Platforms[platformIndex].Files[fileIndex].Type == typeOfFile)
                            {
                                string onlyModuleMatched = cntrlrManifestObj.Platforms[platformIndex].ModuleType;
                                if (onlyModuleMatched == module)
                                {
                                    retVal = cntrlrManifestObj.Platforms[platformIndex].Files[fileIndex].Name;
                                    // The .tgz suffix is stripped to match the local names, which
                                    // the passes strip the same way before calling.
                                    if (retVal.EndsWith(".tgz"))
                                    {
                                        int len = retVal.Length;
                                        retVal = retVal.Remove(len - 4); //To remove .tgz extension                           
                                    }
                                    retFlag = true;
                                    break; //break the fileindex loop
                                }
                                else
                                {
                                    retVal = UtilResources.AutoReconfigDiffNotPresentMsg;
                                }
                            }
                        }
                        if (retFlag)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    retVal = UtilResources.AutoReconfigDiffNotPresentMsg;
                }

                // Diff-only mode: a row is needed only on a difference, and an equal value is
                // replaced by the equal text. Example: local os-2 against controller os-2.tgz
                // gives os-2 after stripping, so the cell becomes the equal text and no row is
                // requested.
                if (!bShowFullReport)
                {
                    if (basebootFirm != retVal)
                    {
                        nodeRequired = true;
                        modifiedStatus = true;
                    }
                    else
                    {
                        retVal = UtilResources.AutoReconfigDiffEqualMsg;
                    }
                }
                else
                {
                    // Full-report mode always requests the row and marks it modified only on a
                    // difference.
                    if (basebootFirm != retVal)
                    {
                        modifiedStatus = true;
                    }
                    else
                    {
                        retVal = UtilResources.AutoReconfigDiffEqualMsg;
                    }
                    nodeRequired = true;
                }
            }
            else
            {
                // A disconnected channel always forces a modified row with connection-failure
                // text.
                retVal = UtilResources.AutoReconfigDiffConnectionFailMsg;
                modifiedStatus = true;
                nodeRequired = true;
            }
            return retVal;
        }

        /// <summary>
        /// Used to do comparision for all Processors in Manifest
        /// </summary>
        /// <param name="newProcessorInfo">Processor's base/boot/firm to modify if a difference between manifest files is identified</param>
        /// <param name="processorEntryCount"></param>
        /// <param name="hostName"></param>
        /// <param name="rControllerManifestObj"></param>
        /// <param name="IsRConnected"></param>
        /// <param name="sControllerManifestObj"></param>
        /// <param name="IsSConnected"></param>
        /// <param name="tControllerManifestObj"></param>
        /// <param name="IsTConnected"></param>
        /// <param name="module"></param>
        /// <param name="basebootFirm"></param>
        /// <param name="typeOfFile"></param>
        /// <param name="bShowFullReport"></param>
        /// <param name="showSingleController"></param>
        private void CompareProcessorBootBaseFirm(CompareResultNode newProcessorInfo, int processorEntryCount, string hostName,
            IAcfgConfigPackInfo rControllerManifestObj, bool IsRConnected,
            IAcfgConfigPackInfo sControllerManifestObj, bool IsSConnected,
            IAcfgConfigPackInfo tControllerManifestObj, bool IsTConnected,
            string module, string basebootFirm, FileType typeOfFile, bool bShowFullReport, bool showSingleController)
        {
            // Builds at most one row for one file type of one hardware form. R is always queried,
            // S for Duplex and TMR, and T for TMR only, unless showSingleController limits it to
            // R. The per-channel flags are then combined.
            bool nodeRequired = false;
            // Falls back to the enum name for a type other than base, boot or firmware.
            string basebootFirmString = typeOfFile.ToString();

            if (typeOfFile == FileType.Base)
            {
                basebootFirmString = UtilResources.AutoReconfigDiffBaseNodeText;
            }
            else if (typeOfFile == FileType.Boot)
            {
                basebootFirmString = UtilResources.AutoReconfigDiffBootNodeText;
            }
            else if (typeOfFile == FileType.Firmware)
            {
                basebootFirmString = UtilResources.AutoReconfigDiffFirmwareNodeText;
            }

            bool modifiedStatus = false;
            bool channelModified = false, channelNodeRequired = false;
            CompareResult result = CompareResult.Equal;

            string RchannelValue = GetRequestedFileTypeValueFromController(rControllerManifestObj, IsRConnected, processorEntryCount,
            hostName, module, basebootFirm, typeOfFile, bShowFullReport, showSingleController, out modifiedStatus, out nodeRequired);
            string SchannelValue = string.Empty;
            string TchannelValue = string.Empty;

            // For a simplex device neither branch runs, so the S and T cells stay empty strings
            // even when showSingleController is false.
            if (!showSingleController)
            {
                if (m_Device.Redundancy == ControllerRedundancy.Duplex)
                {
                    SchannelValue = GetRequestedFileTypeValueFromController(sControllerManifestObj, IsSConnected, processorEntryCount,
                    hostName, module, basebootFirm, typeOfFile, bShowFullReport, showSingleController, out channelModified, out channelNodeRequired);
                    // Flags are ORed, so one channel that differs or needs a row is enough for the
                    // whole row.
                    modifiedStatus |= channelModified;
                    nodeRequired |= channelNodeRequired;
                }

                if (m_Device.Redundancy == ControllerRedundancy.TMR)
                {
                    SchannelValue = GetRequestedFileTypeValueFromController(sControllerManifestObj, IsSConnected, processorEntryCount,
                    hostName, module, basebootFirm, typeOfFile, bShowFullReport, showSingleController, out channelModified, out channelNodeRequired);
                    modifiedStatus |= channelModified;
                    nodeRequired |= channelNodeRequired;

                    TchannelValue = GetRequestedFileTypeValueFromController(tControllerManifestObj, IsTConnected, processorEntryCount,
                     hostName, module, basebootFirm, typeOfFile, bShowFullReport, showSingleController, out channelModified, out channelNodeRequired);
                    modifiedStatus |= channelModified;
                    nodeRequired |= channelNodeRequired;
                }
            }

            // Example: TMR in diff-only mode with R equal, S different and T disconnected gives a
            // Modified row with cells for the equal text, the S file name and connection failure.
            if (modifiedStatus)
            {
                result = CompareResult.Modified;
            }

            if (nodeRequired)
            {
                // Cells left as empty strings are channels the device does not have, e.g. S and T
                // on a simplex device.
                CompareResultNode newProcessorInfo_New = new CompareResultNode(basebootFirmString, result, CompareLevel.MinorDiff, basebootFirm, RchannelValue, SchannelValue, TchannelValue);
                newProcessorInfo.Differences.Add(newProcessorInfo_New);
            }
        }
        
        /// <summary>
        /// Extracts the Manifest information.
        /// </summary>
        /// <param name="localDeviceManifestPath"></param>
        /// <param name="nodeCollectionLocal"></param>
        private void GetInformationFromManifest(string localDeviceManifestPath, ref StringCollection nodeCollectionLocal)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops XmlDocument from fetching any external DTD or entity the file
            // references.
            xmlDoc.XmlResolver = null;

            // The master manifest is moved into a second temporary directory. The native routine
            // then writes its inflated form back to the original path with a block size of 8192.
            string tempDirName = FileUtils.GetTempFileName();
            File.Delete(tempDirName);
            Directory.CreateDirectory(tempDirName);
            // The move must happen before the native call, since the original path becomes that
            // call's output file.
            File.Move(localDeviceManifestPath, tempDirName + "\\" + "manifest-master.xml");
            int bRet = UCLProcessFile(tempDirName + "\\manifest-master.xml",
                localDeviceManifestPath, true, 8192);
            // On a return of 0 the moved copy is deleted. Any other return moves the file back
            // unchanged, so the Load below reads it as extracted.
            if (bRet == 0)
            {
                File.Delete(tempDirName + "\\manifest-master.xml");
            }
            else
            {
                File.Move(tempDirName + "\\manifest-master.xml", localDeviceManifestPath);
            }


            // Get the manifest file
            xmlDoc.Load(localDeviceManifestPath);

            //collect the module details
            foreach (XmlNode nodeInMasterManifest in xmlDoc.ChildNodes)
            {
                // Only root-level MasterManifest elements are scanned, and within them only Pack
                // elements. Comments and other node types are skipped by the NodeType check.
                if (nodeInMasterManifest.Name.Equals("MasterManifest"))
                {
                    foreach (XmlNode pack in nodeInMasterManifest.ChildNodes)
                    {
                        if (pack.Name.Equals("Pack") && pack.NodeType == XmlNodeType.Element)
                        {
                            // Each name is added once, so the list has no duplicates. A Pack
                            // without a Name attribute throws NullReferenceException, which
                            // ExtractDetailsFromMasterManifest turns into false.
                            if (!nodeCollectionLocal.Contains(pack.Attributes["Name"].Value))
                            {
                                nodeCollectionLocal.Add(pack.Attributes["Name"].Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used to get the processor information for all platform from manifest file.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="activeModule"></param>
        /// <returns>resultant list containing the processor information</returns>
        private List<Dictionary<string, string>> GetProcessorsDetailsFromManifest(string path, out string activeModule)
        {
            // Streams the pack manifest once. The PackManifest element's Module attribute becomes
            // the active module, and each Entry element's attributes become one dictionary.
            XmlTextReader reader = null;
            List<Dictionary<string, string>> processorInformationCollection = null;
            activeModule = null;
            try
            {
                processorInformationCollection = new List<Dictionary<string, string>>();
                // A null resolver keeps the reader from fetching external resources named in the
                // file.
                reader = new XmlTextReader(path);
                reader.XmlResolver = null;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "PackManifest") //PackManifest
                        {
                            // The attribute scan stops at Module. If a file has several
                            // PackManifest elements, the last one's Module wins; without one,
                            // activeModule stays null.
                            while (reader.MoveToNextAttribute()) // Read the attributes.
                            {
                                if (reader.Name == "Module") //Module
                                {
                                    //Reading the active module
                                    activeModule = reader.Value;
                                    break;
                                }
                            }
                        }
                        else if (reader.Name == "Entry") //Entry
                        {
                            Dictionary<string, string> resultantEntryWithAttribute = new Dictionary<string, string>();
                            // Every attribute of the Entry is kept under its own name.
                            // CollectManifestDetailsUnderHostName then picks Module, Processor,
                            // Boot, Base and Firm from it.
                            while (reader.MoveToNextAttribute()) // Read the attributes.
                            {
                                //Reading the available processor
                                resultantEntryWithAttribute.Add(reader.Name, reader.Value);
                            }
                            processorInformationCollection.Add(resultantEntryWithAttribute);
                        }
                    }
                }
                return processorInformationCollection;
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                if (reader != null)
                {
                    // The reader is closed on both the normal and the exception path.
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Count the entry size and total entry.
        /// </summary>
        /// <param name="xmlManifestPath"></param>
        /// <param name="totalEntryCount"></param>
        /// <returns></returns>
        private int GetEntryAndProcessorCount(string xmlManifestPath, out int totalEntryCount)
        {
            // Returns the number of distinct Processor values among the Entry children of a root
            // PackManifest element, and reports the number of such entries through
            // totalEntryCount. Example: processors A, A and B return 2 with a total of 3.
            totalEntryCount = 0;
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.Load(xmlManifestPath);

            StringCollection processorInformationCollection = new StringCollection();
            foreach (XmlNode node in xmldoc.ChildNodes)
            {
                if (node.Name.Equals("PackManifest"))
                {
                    foreach (XmlNode nodeIdentified in node.ChildNodes)
                    {
                        if (nodeIdentified.Name.Equals("Entry") && nodeIdentified.NodeType == XmlNodeType.Element)
                        {
                            // An Entry without a Processor attribute throws
                            // NullReferenceException.
                            string processor = nodeIdentified.Attributes["Processor"].Value;
                            if (!processorInformationCollection.Contains(processor))
                            {
                                processorInformationCollection.Add(processor);
                            }
                            totalEntryCount = totalEntryCount + 1;

                        }
                    }
                    // Returns after the first root PackManifest element; any later one is not
                    // examined.
                    return processorInformationCollection.Count;
                }
            }
            // A document without a root PackManifest returns 1 with a total of 0.
            return 1;
        }

        /// <summary>
        /// Used to unzip manifest.dar file to the specific folder.
        /// </summary>
        /// <param name="SourceFile"></param>
        /// <param name="DestinationFolder"></param>
        private void UnZipManifestDar(string SourceFile, string DestinationFolder)
        {
            ZipFile z = null;
            try
            {
                // Removes any file at this path, since the caller passes a name from
                // FileUtils.GetTempFileName, then creates the directory there.
                File.Delete(DestinationFolder);
                Directory.CreateDirectory(DestinationFolder);

                // The trailing separator makes the prefix test exact: with root C:\t\, a path
                // inside C:\t2\ fails it, while a bare C:\t would let it pass.
                string destinationRoot = Path.GetFullPath(DestinationFolder);
                if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    destinationRoot += Path.DirectorySeparatorChar;
                }

                z = new ZipFile(SourceFile);
                // The archive is read through java.util.zip, so its entries are walked with Java's
                // enumeration methods.
                java.util.Enumeration entries = z.entries();
                while (entries.hasMoreElements())
                {
                    ZipEntry entry = (ZipEntry)entries.nextElement();
                    string fileName = entry.getName();
                    // Entries whose names end in .txt are not extracted.
                    if (!fileName.EndsWith(".txt"))
                    {
                        string extFile = Path.GetFullPath(Path.Combine(DestinationFolder, fileName));
                        // Entries whose combined full path leaves the destination, such as names
                        // with ..\ parts or absolute paths, are skipped rather than written.
                        if (!extFile.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            //entries that would land outside the destination folder are not extracted
                            continue;
                        }
                        // Each remaining entry is written to its full path under the destination
                        // root.
                        JavaZipUtils.WriteFileFromZipEntry(z, entry, extFile);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a missing or corrupt archive, is rethrown as the
                // library's read-error exception carrying SourceFile and the original exception.
                throw new GEException(ExceptionResources.ErrorReadingFromFile, ex, SourceFile);
            }
            finally
            {
                if (z != null)
                {
                    // The archive is closed on every path, including after an exception.
                    z.close();
                }
            }
        }

        /// <summary>
        /// Releases the device reference.
        /// </summary>
        public void Dispose()
        {
            // Drops only the device reference. The static connection fields are left to
            // ClearConnections, which each compare method calls.
            m_Device = null;
        }
        #endregion
    }
}
