/*
 * Buffers output in memory. On Close it copies the buffer to the output stream, adding an optional
 * trailing CRC and zero padding.
 */
using System.IO;
using System.Text;
using QuataTro.InternalInterfaces;
using QuataTro.Automation;

namespace QuataTro.Util
{
	/// <summary>
	/// ClassificationLevel: SERVICE
	/// UI WILL NOT USE, SO CAN BE SERVICE LEVEL
	/// </summary>
	
	public class BinaryIoWriter : BinaryWriterEx, IBinaryIoWriter
	{
		/// <summary>
		/// Target total length in bytes; the default of -1 is below any stream position, so no
		/// padding is added.
		/// </summary>
		protected long m_PadWithZero = -1;
		/// <summary>
		/// Used only for the CRC32 trailer.
		/// </summary>
		protected bool m_OnesComplement = true;

		public BinaryIoWriter(System.IO.Stream stream, IBuildContext buildContext) : base (stream, buildContext)
		{	
		}

		public bool OnesComplement
		{
			get { return m_OnesComplement; }
			set	{ m_OnesComplement = value; }
		}

		public long PadWithZero
		{
			get { return m_PadWithZero; }
			set	{ m_PadWithZero = value; }
		}

		/// <summary>
		/// BaseStream must be a MemoryStream; the CRC covers exactly the bytes written to it.
		/// </summary>
		override public void Close()
		{
			MemoryStream memStream = BaseStream as MemoryStream;
			byte[] bytes = memStream.ToArray();

			MemoryStream newStream = new MemoryStream((int)memStream.Position + 256);
			BinaryWriter newWriter = new BinaryWriter(newStream, Encoding.UTF8);

			newWriter.Write(bytes);

			if (m_EndWithCrc16)
			{
				byte[] resultingBytes = newStream.ToArray();

				uint crc = CRC.CalcCrc16(resultingBytes);

				crc = ~crc;		// We always compute a test crc

				// crc is a uint, so the CRC16 trailer is written as four bytes.
				newWriter.Write(crc);

			}
			else if (m_EndWithCrc32)
			{
				byte[] resultingBytes = newStream.ToArray();

				uint crc = CRC.CalcCrc32(resultingBytes);
				if ( m_OnesComplement )
					crc = ~crc;

				newWriter.Write(crc);
			}
			
			// Padding counts the CRC bytes: 100 data bytes plus a 4-byte CRC, with PadWithZero
			// 128, gets 24 zero bytes.
			if (m_PadWithZero > newWriter.BaseStream.Position)
			{
				for (long i=newWriter.BaseStream.Position; i<m_PadWithZero; i++)
					newWriter.Write((byte)0);
			}
			
			newWriter.Flush();

			m_OutputStream.Write(newStream.ToArray(), 0, (int)newWriter.BaseStream.Position);

			m_OutputStream.Close();
			newWriter.Close();

			base.Close ();
		}
	}
}
