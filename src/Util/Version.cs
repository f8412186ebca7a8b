using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace QuataTro.Util
{
	/// <summary>
	/// A product version: major, minor and patch numbers and an optional release letter.
	/// Its text is "V04.03.00C"; "04.03.00C", "4.3.0" and "V4.3" are read too.
	/// </summary>
	public class Version : IComparable
	{
		private static readonly Regex s_Format = new Regex(@"^\s*[Vv]?(\d+)(?:\.(\d+))?(?:\.(\d+))?([A-Za-z]?)\s*$");

		private int m_Major;
		private int m_Minor;
		private int m_Patch;
		private string m_Release;

		/// <summary>
		/// Reads a version from its text.
		/// </summary>
		/// <exception cref="FormatException">The text is not a version.</exception>
		public Version(string version)
		{
			Match match = s_Format.Match(version == null ? "" : version);
			if (!match.Success)
			{
				throw new FormatException(String.Format("'{0}' is not a version.", version));
			}
			m_Major = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
			m_Minor = match.Groups[2].Success ? int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) : 0;
			m_Patch = match.Groups[3].Success ? int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture) : 0;
			m_Release = match.Groups[4].Value.ToUpperInvariant();
		}

		/// <summary>
		/// Reads a version from its text.
		/// </summary>
		public static Version Parse(string version)
		{
			return new Version(version);
		}

		/// <summary>
		/// Compares two versions: less than zero when v1 is older than v2, zero when they are equal.
		/// </summary>
		public static int CompareVersions(Version v1, Version v2)
		{
			int result = v1.m_Major.CompareTo(v2.m_Major);
			if (result == 0)
				result = v1.m_Minor.CompareTo(v2.m_Minor);
			if (result == 0)
				result = v1.m_Patch.CompareTo(v2.m_Patch);
			if (result == 0)
				result = String.CompareOrdinal(v1.m_Release, v2.m_Release);
			return result;
		}

		public int CompareTo(object obj)
		{
			return CompareVersions(this, (Version)obj);
		}

		public static bool operator >=(Version v1, Version v2)
		{
			return CompareVersions(v1, v2) >= 0;
		}

		public static bool operator <=(Version v1, Version v2)
		{
			return CompareVersions(v1, v2) <= 0;
		}

		public static bool operator >(Version v1, Version v2)
		{
			return CompareVersions(v1, v2) > 0;
		}

		public static bool operator <(Version v1, Version v2)
		{
			return CompareVersions(v1, v2) < 0;
		}

		public override string ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "V{0:00}.{1:00}.{2:00}{3}", m_Major, m_Minor, m_Patch, m_Release);
		}
	}
}
