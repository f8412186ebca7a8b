using System;
using System.Diagnostics;
using System.Xml.Linq;

namespace Ixvevo.San.SanXpert.Util
{
    /// <summary>
    /// Linq extensions
    /// </summary>
    public static class LinqXmlExtensions
    {
        /// <summary>
        /// Safely get the attribute
        /// </summary>
        /// <param name="node">the node with the attribute</param>
        /// <param name="name">the name of the attribute</param>
        /// <returns>the attribute value or null</returns>
        public static String StringAttribute(this XElement node, String name)
        {
            String strAttribute = null;
            try
            {
                strAttribute = (String)node.Attribute(name);
            }
            catch
            {
                Trace.WriteLineIf(
                    TraceMonitor.GeneralSwitch.TraceError,
                    String.Format("Attribute '{0}' in element '{1}' was not a string: {2}",
                        name ?? "<NULL>",
                        node == null ? (object)"<UNKNOWN>" : node.Name ?? "<NULL>",
                        node == null ? String.Empty : node.ToString()));

                strAttribute = null;
            }
            return strAttribute;
        }
    }
}
