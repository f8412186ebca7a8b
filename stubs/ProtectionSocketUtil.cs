// Stand-in for the maker's intranet probe ProtectionSocketUtil.OnGEIntranet, which cannot be had
// outside the maker's network. It answers false: this machine is not on the maker's intranet, so
// DeviceReferenceLeakChecker goes straight to its registry flag.

namespace QuataTro.Util
{
	/// <summary>
	/// Stand-in for the maker's network probe.
	/// </summary>
	public class ProtectionSocketUtil
	{
		/// <summary>
		/// Gets whether this computer is on the maker's intranet: never, here.
		/// </summary>
		public static bool OnGEIntranet
		{
			get { return false; }
		}
	}
}
