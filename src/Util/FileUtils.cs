using System.IO;

namespace QuataTro.Util
{
	/// <summary>
	/// File helpers.
	/// </summary>
	public class FileUtils
	{
		/// <summary>
		/// Creates an empty temporary file and returns its path.
		/// </summary>
		public static string GetTempFileName()
		{
			return Path.GetTempFileName();
		}
	}
}
