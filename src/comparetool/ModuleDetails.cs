/*
 * Plain data nodes for a four-level tree: groups hold modules, modules hold channels, and channels
 * hold processors, each level with its file names and sizes. Every constructor creates empty
 * collections, so a new node has no null lists unless a setter later assigns null. Links to
 * parents are stored as name strings, and ChannelDetailNode also keeps an object reference.
 * Nothing here sets those links or keeps them consistent with the lists that contain a node, so
 * whoever builds the tree must fill them in.
 */
using System.Collections.Generic; 

namespace QuataTro.Util.Compare
{
   /// <summary>
   /// Top level of the tree: a named group and its modules. IsDistributedIORootNode defaults to
   /// false until it is set.
   /// </summary>
   public class GroupDetailNode
   {
       private string m_GroupName;
       public bool IsDistributedIORootNode
       {
           get { return m_IsDistributedIORootNode; }
           set { m_IsDistributedIORootNode = value; }
       }
       public string GroupName
       {
           get { return m_GroupName; }
           set { m_GroupName = value; }
       }
       /// <summary>
       /// The list starts empty. Assigning a new list replaces it entirely, and the old modules are
       /// dropped from this node.
       /// </summary>
       public List<ModuleDetailNode> ModuleDetailNodes
       {
           get { return m_ModuleDetailNodes; }
           set { m_ModuleDetailNodes = value; }
       }
       private List<ModuleDetailNode> m_ModuleDetailNodes;
       private bool m_IsDistributedIORootNode;

       public GroupDetailNode()
       {
           m_ModuleDetailNodes = new List<ModuleDetailNode>();
       }
   }

   /// <summary>
   /// A module's link to its group is only the ParentGroupName string, which is not tied to the
   /// GroupDetailNode whose list holds the module.
   /// </summary>
   public class ModuleDetailNode
   {
       private string m_ParentGroupName;

       private string m_ModuleName;

       private string m_ModuleDisplayName;
       
   

       public string ParentGroupName
       {
           get { return m_ParentGroupName; }
           set { m_ParentGroupName = value; }
       }

       public string ModuleName
       {
           get { return m_ModuleName; }
           set { m_ModuleName = value; }
       }

       public string ModuleDisplayName
       {
           get { return m_ModuleDisplayName; }
           set { m_ModuleDisplayName = value; }
       }

       /// <summary>
       /// This property is backed by m_ChannelDetails, which starts as an empty list.
       /// </summary>
       public List<ChannelDetailNode> ChannelDetailNodes
       {
           get { return m_ChannelDetails; }
           set { m_ChannelDetails = value; }
       }

       private List<ChannelDetailNode> m_ChannelDetails;
       private bool m_NoPackManifestFileFound;
       /// <summary>
       /// This flag defaults to false and changes only when a caller sets it.
       /// </summary>
       public bool NoPackManifestFileFound
       {
           get { return m_NoPackManifestFileFound; }
           set { m_NoPackManifestFileFound = value; }
       }

       public ModuleDetailNode()
       {
           m_ChannelDetails = new List<ChannelDetailNode>();
       }
   }

   /// <summary>
   /// A channel node records its config file names, a map from config file type to file name, a map
   /// from file name to a long size, its manifest file name, its host and its processors.
   /// </summary>
   public class ChannelDetailNode
   {
       private string m_ChannelName;
       private string m_ParentModuleNodeName;
       private List<string> m_ConfigFileNames;
       /// <summary>
       /// As a Dictionary, each config file type maps to only one file name. The indexer overwrites
       /// an existing key, and Add throws on a duplicate key.
       /// </summary>
       private Dictionary<string, string> m_ConfigFileType_FileName_Map;
       /// <summary>
       /// Keys here are unique, while ConfigFileNames is a list and can hold the same name twice.
       /// </summary>
       private Dictionary<string, long> m_FileName_Size_Map;
       /// <summary>
       /// The manifest file name is not set by the constructor, so it is null until assigned.
       /// </summary>
       private string m_ManifestFileName;
       private List<ProcessorDetailNode> m_ProcessorDetailNodes;
       /// <summary>
       /// This object reference and ParentModuleNodeName are set separately, and nothing here keeps
       /// them in agreement.
       /// </summary>
       private ModuleDetailNode m_ParentModuleDetailNode;
       
      
       /// <summary>
       /// The host name starts as null.
       /// </summary>
       private string m_HostName;
       public string HostName
       {
           get { return m_HostName; }
           set { m_HostName = value; }
       }

       public ModuleDetailNode ParentModuleDetailNode
       {
           get { return m_ParentModuleDetailNode; }
           set { m_ParentModuleDetailNode = value; }
       }

       public Dictionary<string, string> ConfigFileType_FileName_Map
       {
           get { return m_ConfigFileType_FileName_Map; }
           set { m_ConfigFileType_FileName_Map = value; }
       }

       public string ChannelName
       {
           get { return m_ChannelName; }
           set { m_ChannelName = value; }
       }

       public string ParentModuleNodeName
       {
           get { return m_ParentModuleNodeName; }
           set { m_ParentModuleNodeName = value; }
       }

       public List<string> ConfigFileNames
       {
           get { return m_ConfigFileNames; }
           set { m_ConfigFileNames = value; }
       }

       public Dictionary<string, long> FileName_Size_Map
       {
           get { return m_FileName_Size_Map; }
           set { m_FileName_Size_Map = value; }
       }

       public string ManifestFileName
       {
           get { return m_ManifestFileName; }
           set { m_ManifestFileName = value; }
       }

       public List<ProcessorDetailNode> ProcessorDetailNodes
       {
           get { return m_ProcessorDetailNodes; }
           set { m_ProcessorDetailNodes = value; }
       }
       public ChannelDetailNode()
       {
           m_ConfigFileNames = new List<string>();
           m_FileName_Size_Map = new Dictionary<string, long>();
           m_ConfigFileType_FileName_Map = new Dictionary<string, string>();
           m_ProcessorDetailNodes = new List<ProcessorDetailNode>();
       }
   }

   /// <summary>
   /// A processor node records its type, a list of file names, a map from file name to a long size,
   /// and a string-to-string map. Its parents are known only by name, because unlike
   /// ChannelDetailNode it keeps no parent object reference.
   /// </summary>
   public class ProcessorDetailNode
   {
       private string m_ParentModuleName;

       private string m_ParentChannelNodeName;

       private string m_ProcessorType;

       private List<string> m_BaseBootFirmCompactFlashFiles;

       /// <summary>
       /// Keys are unique, as in any Dictionary, so a file listed twice in
       /// BaseBootFirmCompactFlashFiles can have only one size entry here.
       /// </summary>
       private Dictionary<string, long> m_BaseBootFirmCompactFlashFile_Size_Map;

       private Dictionary<string, string> m_BaseBootFirmCompactFlash_FileName_Map;
       
       public string ParentModuleName
       {
           get
           {
               return m_ParentModuleName;
           }
           set
           {
               m_ParentModuleName = value;
           }
       }

       public string ParentChannelNodeName
       {
           get
           {
               return m_ParentChannelNodeName;
           }
           set
           {
               m_ParentChannelNodeName = value;
           }
       }

       public string ProcessorType
       {
           get
           {
               return m_ProcessorType;
           }
           set
           {
               m_ProcessorType = value;
           }
       }
       public List<string> BaseBootFirmCompactFlashFiles
       {
           get { return m_BaseBootFirmCompactFlashFiles; }
           set { m_BaseBootFirmCompactFlashFiles = value; }
       }

       public Dictionary<string, long> BaseBootFirmCompactFlashFile_Size_Map
       {
           get { return m_BaseBootFirmCompactFlashFile_Size_Map; }
           set { m_BaseBootFirmCompactFlashFile_Size_Map = value; }
       }

       public Dictionary<string, string> BaseBootFirmCompactFlash_FileName_Map
       {
           get { return m_BaseBootFirmCompactFlash_FileName_Map; }
           set { m_BaseBootFirmCompactFlash_FileName_Map = value; }
       }

       /// <summary>
       /// All three collections start empty, while ParentModuleName, ParentChannelNodeName and
       /// ProcessorType stay null until assigned.
       /// </summary>
       public ProcessorDetailNode()
       {
           m_BaseBootFirmCompactFlashFiles = new List<string>();
           m_BaseBootFirmCompactFlashFile_Size_Map = new Dictionary<string, long>();
           m_BaseBootFirmCompactFlash_FileName_Map = new Dictionary<string, string>();
       }
   }
}
