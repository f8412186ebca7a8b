using System;
using System.IO;

namespace QuataTro.Util
{
	/// <summary>
	/// Writes lines of comma-separated values to a file.
	/// </summary>
	public class CsvFileWriter
	{
		private StreamWriter m_Writer;

		/// <summary>
		/// Creates (or overwrites) the file at 'path'.
		/// </summary>
		public void Open(string path)
		{
			m_Writer = new StreamWriter(path, false);
		}

		/// <summary>
		/// Writes one line; a value holding a comma, a quote or a line break is quoted,
		/// its quotes doubled.
		/// </summary>
		public void WriteLine(string[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				if (i > 0)
					m_Writer.Write(',');
				string value = values[i] ?? "";
				if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
					value = "\"" + value.Replace("\"", "\"\"") + "\"";
				m_Writer.Write(value);
			}
			m_Writer.WriteLine();
		}

		public void Close()
		{
			m_Writer.Close();
		}
	}
}
