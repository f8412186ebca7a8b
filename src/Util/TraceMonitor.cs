using System;
using System.Diagnostics;

namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// The trace switches of SANXpert
    /// </summary>
    public static class TraceMonitor
    {
        /// <summary>
        /// General trace switch; its level comes from the application's config file (switch "General").
        /// </summary>
        public static readonly TraceSwitch GeneralSwitch = new TraceSwitch("General", "SANXpert general trace");
    }
}
