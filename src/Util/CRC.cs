using System;
using System.IO.Hashing;

namespace QuataTro.Util
{
	/// <summary>
	/// Checksums of binary files.
	/// CalcCrc32 is the standard CRC-32 (ISO-HDLC / IEEE 802.3: polynomial 0x04C11DB7 reflected, initial value and final
	/// xor 0xFFFFFFFF; "123456789" gives 0xCBF43926), from System.IO.Hashing.
	/// CalcCrc16 is the standard CRC-16 (CRC-16/ARC: polynomial 0x8005 reflected, initial value 0, no final xor;
	/// "123456789" gives 0xBB3D).
	/// </summary>
	public class CRC
	{
		public static ushort CalcCrc16(byte[] buffer)
		{
			return CalcCrc16(buffer, buffer.Length);
		}

		public static ushort CalcCrc16(byte[] buffer, int length)
		{
			ushort crc = 0;
			for (int i = 0; i < length; i++)
			{
				crc ^= buffer[i];
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
				}
			}
			return crc;
		}

		public static uint CalcCrc32(byte[] buffer)
		{
			return CalcCrc32(buffer, buffer.Length);
		}

		public static uint CalcCrc32(byte[] buffer, int length)
		{
			return Crc32.HashToUInt32(new ReadOnlySpan<byte>(buffer, 0, length));
		}
	}
}
