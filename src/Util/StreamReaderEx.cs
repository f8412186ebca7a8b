using System;
using System.IO;
using System.Text;

namespace QuataTro.Util
{
	/// <summary>
	/// A text reader that knows its source name, its character position (which can be
	/// set back to re-read text) and the 1-based number of the line it is on.
	/// </summary>
	public class StreamReaderEx : TextReader
	{
		private string m_Text;
		private int m_Position;
		private uint m_LineNumber;
		private string m_Source;

		/// <summary>
		/// Opens the file at 'path'.
		/// </summary>
		public StreamReaderEx(string path, Encoding encoding)
			: this(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read), encoding, path)
		{
		}

		/// <summary>
		/// Reads 'stream'; 'sourceName' names it in error locations.
		/// </summary>
		public StreamReaderEx(Stream stream, Encoding encoding, string sourceName)
		{
			using (StreamReader reader = new StreamReader(stream, encoding))
			{
				m_Text = reader.ReadToEnd();
			}
			m_Position = 0;
			m_LineNumber = 1;
			m_Source = sourceName;
		}

		/// <summary>
		/// Gets the name of the source (the file path).
		/// </summary>
		public string Source
		{
			get { return m_Source; }
		}

		/// <summary>
		/// Gets the 1-based number of the line of the current position.
		/// </summary>
		public uint LineNumber
		{
			get { return m_LineNumber; }
		}

		/// <summary>
		/// Gets or sets the current position, in characters from the start.
		/// </summary>
		public uint Position
		{
			get { return (uint)m_Position; }
			set
			{
				int position = (int)Math.Min(value, (uint)m_Text.Length);
				int from = Math.Min(position, m_Position);
				int to = Math.Max(position, m_Position);
				uint lines = 0;
				for (int i = from; i < to; i++)
				{
					if (m_Text[i] == '\n')
						lines++;
				}
				m_LineNumber = position < m_Position ? m_LineNumber - lines : m_LineNumber + lines;
				m_Position = position;
			}
		}

		public override int Peek()
		{
			return m_Position < m_Text.Length ? m_Text[m_Position] : -1;
		}

		public override int Read()
		{
			if (m_Position >= m_Text.Length)
				return -1;
			char ch = m_Text[m_Position++];
			if (ch == '\n')
				m_LineNumber++;
			return ch;
		}

		public override string ReadLine()
		{
			if (m_Position >= m_Text.Length)
				return null;
			int start = m_Position;
			int end = m_Text.IndexOfAny(new char[] { '\r', '\n' }, start);
			if (end < 0)
			{
				m_Position = m_Text.Length;
				return m_Text.Substring(start);
			}
			m_Position = end + 1;
			if (m_Text[end] == '\r' && m_Position < m_Text.Length && m_Text[m_Position] == '\n')
				m_Position++;
			m_LineNumber++;
			return m_Text.Substring(start, end - start);
		}
	}
}
