using System;
using System.Diagnostics;

namespace QuataTro.Util
{
	/// <summary>
	/// Times a block of code: started when created, traces the elapsed time when disposed.
	/// </summary>
	public class CodeTimer : IDisposable
	{
		private string m_Name;
		private HighPerfTimer m_Timer = new HighPerfTimer();

		public CodeTimer(string name)
		{
			m_Name = name;
			m_Timer.Start();
		}

		public void Dispose()
		{
			m_Timer.Stop();
			Trace.WriteLine(String.Format("{0}: {1:F3} s", m_Name, m_Timer.Duration), "CodeTimer");
		}
	}
}
