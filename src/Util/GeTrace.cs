using System.Diagnostics;

namespace QuataTro.Util
{
	/// <summary>
	/// The product's trace output, filtered by the trace switch "GeTrace" (set in the application's config file).
	/// </summary>
	public class GeTrace
	{
		private static TraceSwitch s_Switch = new TraceSwitch("GeTrace", "QuataTro trace output");

		/// <summary>
		/// Gets whether verbose messages are traced.
		/// </summary>
		public static bool TraceVerbose
		{
			get { return s_Switch.TraceVerbose; }
		}

		public static void WriteLineIf(bool condition, string message)
		{
			Trace.WriteLineIf(condition, message);
		}
	}
}
