using System;
using System.Globalization;

namespace QuataTro.Automation
{
	/// <summary>
	/// A point in time as the controllers keep it: seconds since 1970-01-01 00:00:00 UTC.
	/// </summary>
	public struct TimeType
	{
		private static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private uint m_Seconds;

		public TimeType(uint seconds)
		{
			m_Seconds = seconds;
		}

		/// <summary>
		/// Gets the seconds since 1970-01-01 00:00:00 UTC.
		/// </summary>
		public uint Seconds
		{
			get { return m_Seconds; }
		}

		public DateTime ToUTCDateTime()
		{
			return s_Epoch.AddSeconds(m_Seconds);
		}

		public static explicit operator TimeType(uint seconds)
		{
			return new TimeType(seconds);
		}

		public static explicit operator string(TimeType time)
		{
			return time.ToString();
		}

		/// <summary>
		/// The UTC time as "yyyy-MM-dd HH:mm:ss".
		/// </summary>
		public override string ToString()
		{
			return ToUTCDateTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A point in time to the nanosecond, as the controllers keep it (struct timespec).
	/// </summary>
	public struct TimeSpec
	{
		public uint Seconds;
		public int Nanoseconds;
	}
}
