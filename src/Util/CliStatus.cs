/*
 * Collects error and warning strings during a command-line run and writes them as an XML status
 * log to the path given at construction. The time stamp defaults to the moment the object is built
 * and can be reset before saving. SaveXml derives the exit status from the error list alone and
 * lists every message in the order it was added. If writing fails, the partial file is removed and
 * the failure is only traced.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Security.Permissions;
using System.Collections;
namespace Ixvevo.San.SanXpert.Util
{
    public class CliStatus
    {
        #region Class Members
            /// <summary>
            /// Static slot for one shared instance; this class never assigns it.
            /// </summary>
            public static CliStatus CurrentStatus;
            ArrayList m_errorList;
            ArrayList m_warningList;
            DateTime m_timestamp;
	        string m_filePath;
        #endregion
        public CliStatus(string statusFilePath)
        {
            m_errorList = new ArrayList();
            m_warningList = new ArrayList();
            m_timestamp = DateTime.Now;
            m_filePath = statusFilePath;
        }
        public int ErrorCount
        { 
            get { return m_errorList.Count; }
        }

        /// <summary>
        /// Returns the internal list itself, so items added through it count toward ErrorCount and
        /// appear in the saved log.
        /// </summary>
        public ArrayList ErrorList
        { 
            get { return m_errorList; }
        }

        public ArrayList WarningList
        {
            get { return m_warningList; }
        }

        public DateTime TimeStamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        public void AddError(string error)
        {
            m_errorList.Add(error);
        }

        public void AddWarning(string warning)
        {
            m_warningList.Add(warning);
        }

        /// <summary>
        /// Overwrites any existing file at the path on each call.
        /// </summary>
        public void SaveXml()
        {
	        XmlTextWriter writer = null;
	        try
            {
		        writer = new XmlTextWriter(m_filePath, System.Text.Encoding.UTF8);
		        writer.Formatting = Formatting.Indented;
		        writer.WriteStartDocument();
		        writer.WriteStartElement("SANXpertStatusLog");
		        // Warnings alone still give Success; a single error gives Error.
		        if(m_errorList.Count > 0)
                {
			        writer.WriteElementString("ExitStatus", "Error");
                }
		        else
                {
			        writer.WriteElementString("ExitStatus", "Success");
                }
		        // DateTime.Now has Local kind, so round-trip mode writes the local UTC offset.
		        writer.WriteElementString("TimeStamp", XmlConvert.ToString(m_timestamp, XmlDateTimeSerializationMode.RoundtripKind));
		        writer.WriteStartElement("ErrorList");
		        foreach(string error in m_errorList)
                {
			        writer.WriteElementString("ErrorDescription", error);
                }
		        writer.WriteEndElement();
		        writer.WriteStartElement("WarningList");
		        foreach(string warning in m_warningList)
                {
			        writer.WriteElementString("WarningDescription", warning);
                }
		        writer.WriteEndElement();
		        writer.WriteEndElement();
		        writer.WriteEndDocument();
		        writer.Close();
	        }
            catch(Exception e)
            {
		        try
                {
			        // Logs the failure, closes the writer and deletes the file so no truncated log
			        // remains; the empty inner catch keeps cleanup failures from reaching the
			        // caller.
			        Trace.WriteLineIf(TraceMonitor.GeneralSwitch.TraceError, "Error saving SANXpert status log to " + 
				        m_filePath + ". " + e);

			        if( writer != null)
				        writer.Close();

			        if(File.Exists(m_filePath) )
                    {
				        File.Delete(m_filePath);
                    }
		        }
		        catch(Exception) 
                {}
	        }    

        }
    }
}
