/*
 * Pairs a batch command with the name of the device it targets and an enable flag, and lets all
 * three be changed after construction. The constructor passes the device name and command to the
 * null-argument check.
 */
using QuataTro.Automation;

namespace QuataTro.Util
{
    public class BatchOperation : IBatchOperation
    {
        private bool m_Enable;
        private string m_DeviceName;
        private IBatchCommand m_Command;

        public BatchOperation(bool enable, string deviceName, IBatchCommand command)
        {
            GEException.CheckForNullArgument(enable, "enable");
            GEException.CheckForNullArgument(deviceName, "deviceName");
            GEException.CheckForNullArgument(command, "command");

            m_Enable = enable;
            m_DeviceName = deviceName;
            m_Command = command;
        }

        public bool Enable
        {
            get { return m_Enable; }
            set { m_Enable = value; }
        }

        public string DeviceName
        {
            get { return m_DeviceName; }
            set { m_DeviceName = value; }
        }

        /// <summary>
        /// Unlike the constructor, the setters do no null check, so a null command or device name
        /// can still be assigned later.
        /// </summary>
        public IBatchCommand Command
        {
            get { return m_Command; }
            set { m_Command = value; }
        }
    }
}
