using System.Drawing;

namespace Ixvevo.San.SanXpert
{
    /// <summary>
    /// Application context representing common cross-processor stuff.
    /// </summary>
    public sealed class AppContext
    {
        /// <summary>
        /// The product name
        /// </summary>
        public const string SANXpert = "SANXpert";

        /// <summary>
        /// Application icon - set on Startup
        /// </summary>
        public static Icon SANXpertIcon;

        /// <summary>
        /// Can't construct one of these.
        /// </summary>
        private AppContext()
        {
        }
    }
}
