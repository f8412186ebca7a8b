using System.Globalization;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// Date and time helpers.
	/// </summary>
	public class DateTimeEx
	{
		/// <summary>
		/// Formats a time for display: the UTC date and time in the current culture's general pattern.
		/// </summary>
		public static string FormatTime(TimeType time)
		{
			return time.ToUTCDateTime().ToString("G", CultureInfo.CurrentCulture);
		}
	}
}
