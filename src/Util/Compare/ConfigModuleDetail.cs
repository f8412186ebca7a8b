/*
 * Holds one module's configuration as plain settable properties: a display name, a name, lists of
 * hosts and processor types, a two-level string map and an auto-reconfigure flag. Nothing here
 * validates or derives values; callers fill it in and read it back directly.
 */
using System.Collections.Generic;

namespace QuataTro.Util.Compare
{
    public class ConfigModuleDetail
    {
        string m_ModuleDisplayName;
        string m_ModuleName;
        List<string> m_HostNames;
        List<string> m_ProcessorTypes;

        /// <summary>
        /// The outer key is a string, and each value is its own inner string-to-string dictionary,
        /// so a lookup needs two keys. Only the empty outer dictionary is created here; callers
        /// must add the inner ones.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> m_ProcesorType__BaseBootFirm_FilePaths_Map__Map;

        bool m_SupportsAutoReconfig;
        /// <summary>
        /// Creating the collections here means the collection getters of a new instance return
        /// empty objects, not null, unless a setter later assigns null.
        /// </summary>
        public ConfigModuleDetail()
        {
            m_HostNames = new List<string>();
            m_ProcessorTypes = new List<string>();
            m_ProcesorType__BaseBootFirm_FilePaths_Map__Map = new Dictionary<string, Dictionary<string, string>>();
        }

        public Dictionary<string, Dictionary<string, string>> ProcesorType__BaseBootFirm_FilePaths_Map__Map
        {
            get { return m_ProcesorType__BaseBootFirm_FilePaths_Map__Map; }
            set { m_ProcesorType__BaseBootFirm_FilePaths_Map__Map = value; }
        }

        public List<string> ProcessorTypes
        {
            get { return m_ProcessorTypes; }
            set { m_ProcessorTypes = value; }
        }

        public string ModuleDisplayName
        {
            get { return m_ModuleDisplayName; }
            set { m_ModuleDisplayName = value; }
        }
        public string ModuleName
        {
            get { return m_ModuleName; }
            set { m_ModuleName = value; }
        }
        public List<string> HostNames
        {
            get { return m_HostNames; }
            set { m_HostNames = value; }
        }
        public bool SupportsAutoReconfig
        {
            get { return m_SupportsAutoReconfig; }
            set { m_SupportsAutoReconfig = value; }
        }
    }
}
