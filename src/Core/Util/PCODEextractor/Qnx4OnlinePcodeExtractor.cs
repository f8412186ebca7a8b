/*
 * Copies a binary pcode file into a new file that keeps only some record types. DoExtraction reads
 * a fixed-size config header and writes it out first as a placeholder. It then reads each record's
 * header and body, and either copies the record or skips it based on its type. After the loop, the
 * header's record count and byte count are set from the output file, and the header is rewritten
 * at offset 0. Each Read/Write header pair must match field for field, since the final header
 * overwrites the placeholder's bytes.
 */
namespace QuataTro.Util
{
	using System;
	using System.IO;
	using InternalInterfaces;

	public class Qnx4OnlinePcodeExtractor
	{
		private string m_SourcePath;
		private string m_DestinationPath;

		public Qnx4OnlinePcodeExtractor(string sourcePath, string destinationPath)
		{
			m_SourcePath = sourcePath;
			m_DestinationPath = destinationPath;
		}

		/// <summary>
		/// Fields are read in file order as little-endian values, so the header takes 8+4+1+7*4 =
		/// 41 bytes; WriteConfigHeader must keep the same order and widths.
		/// </summary>
		private void ReadConfigHeader(BinaryReader reader, ConfigHeader header)
		{
			header.magic0			= reader.ReadUInt64();
			header.magic1			= reader.ReadUInt32();
			header.magic2			= reader.ReadByte();
			header.byte_count		= reader.ReadUInt32();
			header.format_revision	= reader.ReadUInt32();
			header.number_of_records= reader.ReadUInt32();
			header.lib0_rev			= reader.ReadUInt32();
			header.lib1_rev			= reader.ReadUInt32();
			header.major_rev		= reader.ReadUInt32();
			header.minor_rev		= reader.ReadUInt32();
		}

		private void WriteConfigHeader(BinaryWriter writer, ConfigHeader header)
		{
			writer.Write(header.magic0);
			writer.Write(header.magic1);
			writer.Write(header.magic2);
			writer.Write(header.byte_count);
			writer.Write(header.format_revision);
			writer.Write(header.number_of_records);
			writer.Write(header.lib0_rev);
			writer.Write(header.lib1_rev);
			writer.Write(header.major_rev);
			writer.Write(header.minor_rev);
		}

		private void ReadRecordHeader(BinaryReader reader, RecordHeader header)
		{
			// The type is stored as a 16-bit value cast to the enum; a value not named in the
			// switch below falls to default and is dropped.
			header.record_type	= (Qnx4PcodeRecordType)reader.ReadUInt16();
			header.record_number= reader.ReadUInt32();
			header.byte_count	= reader.ReadUInt32();
		}

		private void WriteRecordHeader(BinaryWriter writer, RecordHeader header)
		{
			writer.Write((ushort)header.record_type);
			writer.Write(header.record_number);
			writer.Write(header.byte_count);
		}

		public bool DoExtraction(QuataTro.Automation.IErrorContext errorContext)
		{
			using FileStream srcFileStream = new FileStream(m_SourcePath, FileMode.Open, FileAccess.Read);
			BinaryReader srcReader = new BinaryReader(srcFileStream);
			using FileStream dstFileStream = new FileStream(m_DestinationPath, FileMode.Create, FileAccess.Write);
			BinaryWriter dstWriter = new BinaryWriter(dstFileStream);


			ConfigHeader	configHeader		= new ConfigHeader();
			RecordHeader	recordHeader		= new RecordHeader();
			uint			numberOfRecords	= 0;

			ReadConfigHeader(srcReader, configHeader);
			WriteConfigHeader(dstWriter, configHeader);

			while (srcReader.BaseStream.Position < srcReader.BaseStream.Length)
			{
				ReadRecordHeader(srcReader, recordHeader);
				// byte_count covers the 10-byte record header plus the body, so a record with
				// byte_count 26 has 16 body bytes. The body is read before the type check, so
				// skipped records are still consumed and the next read starts on a header.
				byte[] recordBytes = srcReader.ReadBytes((int)(recordHeader.byte_count - RecordHeader.RecordHeaderSize));

				switch (recordHeader.record_type)
				{
					// These record types are copied to the output unchanged.
					case Qnx4PcodeRecordType.PopDefMainRoutine:
					case Qnx4PcodeRecordType.TaskReference:		// WARNING: Not quite sure about this
					case Qnx4PcodeRecordType.TimedTask:
					case Qnx4PcodeRecordType.EventTask:
					case Qnx4PcodeRecordType.WmgGroupMember:
						break;
					case Qnx4PcodeRecordType.PopDefCommonSymtab:
						// A common symbol table record is kept only when its first two body bytes
						// are zero; any other value takes continue, so the record is neither
						// written nor counted.
						UInt16 piggybackMarker = BitConverter.ToUInt16(recordBytes, 0);
						if (piggybackMarker != 0x0000)
							continue;
						break;
					case Qnx4PcodeRecordType.SoftwarePiece:
					case Qnx4PcodeRecordType.SymbolAdd:
					case Qnx4PcodeRecordType.SymbolDelete:
					case Qnx4PcodeRecordType.SymbolChange:
					case Qnx4PcodeRecordType.ElementAdd:
					case Qnx4PcodeRecordType.ElementDelete:
					case Qnx4PcodeRecordType.ElementChange:
					case Qnx4PcodeRecordType.ElementReplace:
					case Qnx4PcodeRecordType.LibRevision:
					case Qnx4PcodeRecordType.NewSoftware:
					case Qnx4PcodeRecordType.PcodeProgram:
					// The listed types, and any type not named above, are dropped.
					default:
						continue;
				}


				WriteRecordHeader(dstWriter, recordHeader);
				dstWriter.Write(recordBytes);

				// Only written records are counted, so number_of_records describes the output file
				// rather than the source.
				numberOfRecords++;
			}
			configHeader.number_of_records = numberOfRecords;
			// Total output length, including the 41-byte config header.
			configHeader.byte_count = (uint)dstWriter.BaseStream.Position;
			// Rewinding and writing over the placeholder works because the header has a fixed
			// size, so the records after it are left as they are.
			dstWriter.BaseStream.Position = 0;

			WriteConfigHeader(dstWriter, configHeader);

			dstWriter.Close();
			srcReader.Close();

			return true;
		}

		private class ConfigHeader
		{
			public UInt64			magic0;
			public UInt32			magic1;
			public byte				magic2;
			public UInt32			byte_count;
			public UInt32			format_revision;
			public UInt32			number_of_records;
			public UInt32			lib0_rev;
			public UInt32			lib1_rev;
			public UInt32			major_rev;
			public UInt32			minor_rev;

			public ConfigHeader()
			{
			}
		}

		private class RecordHeader
		{
			public Qnx4PcodeRecordType	record_type;
			public UInt32		record_number;
			public UInt32		byte_count;

			/// <summary>
			/// This is 2 bytes of type, 4 bytes of record number and 4 bytes of byte count,
			/// matching ReadRecordHeader.
			/// </summary>
			public static readonly UInt32 RecordHeaderSize = 10;

			public RecordHeader()
			{
			}
		}
	}
}
