using System.Diagnostics;

namespace QuataTro.Util
{
	/// <summary>
	/// Measures an elapsed time with the system's high-resolution counter.
	/// </summary>
	public class HighPerfTimer
	{
		private Stopwatch m_Watch = new Stopwatch();

		public void Start()
		{
			m_Watch.Reset();
			m_Watch.Start();
		}

		public void Stop()
		{
			m_Watch.Stop();
		}

		/// <summary>
		/// Gets the time between Start and Stop, in seconds.
		/// </summary>
		public double Duration
		{
			get { return m_Watch.Elapsed.TotalSeconds; }
		}
	}
}
