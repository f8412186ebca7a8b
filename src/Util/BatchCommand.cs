/*
 * Holds one named batch command: a required name and description, a parameter dictionary, and
 * password and on-error strings that start empty and can be set later. The constructor checks only
 * the name and description for null.
 */
using System.Collections.Generic;
using QuataTro.Automation;

namespace QuataTro.Util
{
    public class BatchCommand : IBatchCommand
    {
        private string m_Name;
        private string m_Description;
        private IDictionary<string, object> m_Parameters;
        private string m_Password;
        private string m_OnError;

        /// <summary>
        /// Parameters is not checked, so it may be null. The dictionary is stored by reference, not
        /// copied, so later changes by the caller show through Parameters.
        /// </summary>
        public BatchCommand(string name, string description, IDictionary<string, object> parameters)
        {
            GEException.CheckForNullArgument(name, "name");
            GEException.CheckForNullArgument(description, "description");

            m_Name = name;
            m_Description = description;
            m_Parameters = parameters;
            m_Password = "";
            m_OnError = "";
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string Description
        {
            get { return m_Description; }
        }

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        public string OnError
        {
            get { return m_OnError; }
            set { m_OnError = value; }
        }

        public IDictionary<string, object> Parameters
        {
            get { return m_Parameters; }
        }
    }
}
