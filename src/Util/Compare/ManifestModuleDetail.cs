/*
 * Carries a module's manifest values in two plain data classes. ManifestModuleDetail holds
 * module-level strings and a read-failure flag, plus an array of ProcessorManifestDetail entries
 * that each hold one processor's strings. Neither class validates or derives anything, and every
 * reference value stays null until it is assigned.
 */
using System.Xml.Serialization;

namespace QuataTro.Util.Compare
{
    public class ManifestModuleDetail
    {
        string m_ActiveModuleType;
        string m_HostName;
        /// <summary>
        /// Starts null because the empty constructor does not create it, so callers must check it
        /// before indexing or looping. An assigned array is returned by reference, so changes to
        /// its elements are seen by every holder.
        /// </summary>
        ProcessorManifestDetail[] m_ProcessorName;
        string m_ParamRev;
        string m_AppRev;
        string m_ChannelType;
        /// <summary>
        /// This is a public field, not a property, so it defaults to false, and nothing in this
        /// class sets it.
        /// </summary>
        public bool ManifestFileReadFailed;

        public string ActiveModuleType
        {
            get { return m_ActiveModuleType; }
            set { m_ActiveModuleType = value; }
        }

        public string ChannelType
        {
            get { return m_ChannelType; }
            set { m_ChannelType = value; }
        }

        public ProcessorManifestDetail[] ProcessorName
        {
            get { return m_ProcessorName; }
            set { m_ProcessorName = value; }
        }

        public string HostName
        {
            get { return m_HostName; }
            set { m_HostName = value; }
        }
        
        public string ParamRev
        {
            get { return m_ParamRev; }
            set { m_ParamRev = value; }
        }

        public string AppRev
        {
            get { return m_AppRev; }
            set { m_AppRev = value; }
        }

        public ManifestModuleDetail()
        {
        }

    }

    /// <summary>
    /// Each instance describes one entry of ManifestModuleDetail.ProcessorName. All five strings
    /// default to null because no constructor sets them.
    /// </summary>
    public class ProcessorManifestDetail
    {
        string m_Processor;
        string m_Module;
        string m_Boot;
        string m_Base;
        string m_Firm;

        public string Processor
        {
            get { return m_Processor; }
            set { m_Processor = value; }
        }

        public string Module
        {
            get { return m_Module; }
            set { m_Module = value; }
        }

        public string Boot
        {
            get { return m_Boot; }
            set { m_Boot = value; }
        }

        public string Base
        {
            get { return m_Base; }
            set { m_Base = value; }
        }

        public string Firm
        {
            get { return m_Firm; }
            set { m_Firm = value; }
        }
    }
}
