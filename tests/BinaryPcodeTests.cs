/*
 * Tests the binary pcode writers and reader byte for byte. WritePcode builds a file through
 * BinaryPcodeWriter inside a temporary BuildContext. Decode runs BinaryPcodeReader over that file
 * into a text table, in which the VI record comes out as "Test record" with TestRecordDecoder's
 * field names. WritePcode resets the MaxBuildErrors global and the next record numbers first, so
 * equal calls give equal bytes. Further tests cover BinaryIoWriter's string widths, CRC trailers
 * and padding, and Qnx4OnlinePcodeExtractor on a file built by Qnx4File.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using QuataTro.Automation;
using QuataTro.InternalInterfaces;
using QuataTro.Util;
using Xunit;

/// <summary>The decoder of the test's records; BinaryPcodeReader finds it in the entry assembly.</summary>
public class TestRecordDecoder : IBinaryPcodeAble
{
	/// <summary>
	/// Only VI records are decoded through this class; Decode then reports the record type number 9
	/// as unknown.
	/// </summary>
	public static PcodeRecordType[] GetBinaryPcodeRecordTypes() { return new[] { PcodeRecordType.VI }; }

	public static IDecodedBinaryPcodeRecord DecodePcodeData(IBinaryPcodeReader reader)
	{
		// The fields must be declared in the order WritePcode writes them, or every later field is
		// read from the wrong offset.
		var record = new DecodedBinaryPcodeRecord(reader, "Test record");
		record.DecodeRecordHeader();
		string name;
		record.AddField("Name", out name);
		record.AddField("Text", typeof(string));
		record.AddField("Address", typeof(IPAddress));
		record.AddField("Built", typeof(TimeType));
		record.AddField("Day", typeof(DayOfWeek));
		return record;
	}
}

public class BinaryPcodeTests
{
	/// <summary>
	/// The byte underlying type makes WriteObject write B as the single byte 01.
	/// </summary>
	enum Small : byte { A, B }

	const string Header = "67-65-32-30-30-33-5F-70-63-6F-64-65-00-01-00-00-00-00-00-00-00-01-00-01-00-01-00";
	const string Record = "01-00-00-00-00-00-02-00-03-00-02-00-C3-A9-02-00-61-62-0A-01-02-03-04-03-02-01-05-00-00-00";

	/// <summary>
	/// The Guid prefix keeps the temporary files of separate calls from colliding.
	/// </summary>
	static string Temp(string name) { return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + name); }

	/// <summary>Writes one record of the test decoder's layout (and any more headers), closes and returns the file.</summary>
	static byte[] WritePcode(bool crc16, bool crc32, params PcodeRecordType[] moreHeaders)
	{
		// ToolboxGlobal.Values throws for a key never set, so it is given a value before the build
		// context is made.
		ToolboxGlobal.Values["Application\\System\\MaxBuildErrors"] = 0;
		string folder = Temp("build");
		var output = new MemoryStream();
		using (BuildContext build = BuildContext.Create(folder))
		{
			// Resetting the numbering makes the first header get record number 1 in every call, so
			// the files compared below are identical up to their trailers.
			BinaryWriterEx.ClearAllNextRecordNumbers();
			var writer = new BinaryPcodeWriter(output, build) { EndWithCrc16 = crc16, EndWithCrc32 = crc32 };
			writer.MajorRevision = new TimeType(7);
			writer.MinorRevision = new TimeType(9);
			Assert.Equal(1u, writer.WritePcodeRecordHeader(PcodeRecordType.VI, 2, 3));
			writer.Write("é");
			writer.WriteObject("ab");
			writer.Write(IPAddress.Parse("10.1.2.3"));
			writer.WriteObject(new TimeType(0x01020304));
			writer.WriteObject(DayOfWeek.Friday);
			foreach (PcodeRecordType type in moreHeaders)
				writer.WritePcodeRecordHeader(type, 0, 0);
			writer.Close();
		}
		Directory.Delete(folder, true);
		return output.ToArray();
	}

	[Fact]
	public void PcodeWriterWritesHeaderRecordsAndCrcTrailer()
	{
		byte[] file = WritePcode(false, false, PcodeRecordType.VI);
		Assert.Equal(Header + "-03-00-00-00-07-00-00-00-09-00-00-00-00-00-00-00-" + Record + "-02-00-00-00-00-00-00-00-00-00",
			BitConverter.ToString(file));

		byte[] body = WritePcode(false, false);
		byte[] with16 = WritePcode(true, false), with32 = WritePcode(false, true);
		// A CRC trailer is appended after the unchanged body and covers all of it: 2 bytes for
		// CRC16, 4 for CRC32.
		Assert.Equal(body, with16.Take(body.Length));
		Assert.Equal(CRC.CalcCrc16(body), BitConverter.ToUInt16(with16, body.Length));
		Assert.Equal(body.Length + 2, with16.Length);
		Assert.Equal(body, with32.Take(body.Length));
		Assert.Equal(CRC.CalcCrc32(body), BitConverter.ToUInt32(with32, body.Length));
		Assert.Equal(body.Length + 4, with32.Length);
		// The CRC routines are also checked on the usual check input "123456789".
		byte[] check = Encoding.ASCII.GetBytes("123456789");
		Assert.Equal(0xBB3D, CRC.CalcCrc16(check));
		Assert.Equal(0xCBF43926u, CRC.CalcCrc32(check));
	}

	[Fact]
	public void WriterRules()
	{
		Assert.Throws<ArgumentNullException>(() => new BinaryIoWriter(new MemoryStream(), null));
		ToolboxGlobal.Values["Application\\System\\MaxBuildErrors"] = 0;
		string folder = Temp("build");
		using (BuildContext build = BuildContext.Create(folder))
		{
			var output = new MemoryStream();
			var writer = new BinaryIoWriter(output, build);
			// A fixed width cuts or pads the UTF-8 bytes: "abcdef" in 4 gives 61-62-63-64, and
			// "éé" in 3 gives C3-A9-00, because the second é does not fit.
			writer.Write("abcdef", 4);
			writer.Write("éé", 3);
			writer.WriteObject(Small.B);
			// 33000 é are 66000 UTF-8 bytes, but the length prefix FE-FF caps them at 65534, so
			// the file is 10 + 65534 bytes.
			writer.Write(new string('é', 33000));
			Assert.Throws<GEFatalException>(() => writer.WriteObject(new object()));
			writer.Close();
			byte[] bytes = output.ToArray();
			Assert.Equal("61-62-63-64-C3-A9-00-01-FE-FF", BitConverter.ToString(bytes, 0, 10));
			Assert.Equal(10 + 65534, bytes.Length);
		}
		Directory.Delete(folder, true);
	}

	[Fact]
	public void IoWriterWritesCrcTrailerAndZeroPadding()
	{
		ToolboxGlobal.Values["Application\\System\\MaxBuildErrors"] = 0;
		string folder = Temp("build");
		using (BuildContext build = BuildContext.Create(folder))
		{
			byte[] data = { 1, 2, 3 };
			foreach (bool crc16 in new[] { true, false })
			{
				var output = new MemoryStream();
				// PadWithZero fills to 12 bytes: 3 data bytes, 4 trailer bytes, then 5 zeros.
				var writer = new BinaryIoWriter(output, build) { EndWithCrc16 = crc16, EndWithCrc32 = !crc16, OnesComplement = false, PadWithZero = 12 };
				writer.Write(data);
				writer.Close();
				byte[] bytes = output.ToArray();
				Assert.Equal(12, bytes.Length);
				Assert.Equal(data, bytes.Take(3));
				Assert.Equal(crc16 ? ~(uint)CRC.CalcCrc16(data) : CRC.CalcCrc32(data), BitConverter.ToUInt32(bytes, 3));
				Assert.All(bytes.Skip(7), b => Assert.Equal(0, b));
			}
			var ones = new MemoryStream();
			// With the default settings the CRC32 trailer is the complement and nothing is padded,
			// so 3 + 4 = 7 bytes.
			var onesWriter = new BinaryIoWriter(ones, build) { EndWithCrc32 = true };
			onesWriter.Write(data);
			onesWriter.Close();
			Assert.Equal(~CRC.CalcCrc32(data), BitConverter.ToUInt32(ones.ToArray(), 3));
			Assert.Equal(7, ones.ToArray().Length);
		}
		Directory.Delete(folder, true);
	}

	static string[] Decode(byte[] file, bool incremental = false)
	{
		string path = Temp(".pcode"), text = Temp(".txt");
		File.WriteAllBytes(path, file);
		try
		{
			var reader = new BinaryPcodeReader(File.OpenRead(path));
			try { reader.DecodePcodeToFile(text, incremental); }
			finally { reader.Close(); }
			// Runs of spaces are collapsed so the comparisons do not depend on column widths.
			return File.ReadAllLines(text, Encoding.Default).Select(l => Regex.Replace(l, " +", " ").Trim()).ToArray();
		}
		finally { File.Delete(path); File.Delete(text); }
	}

	[Fact]
	public void ReaderDecodesPcodeToTextTable()
	{
		// The record starts at 0x2B = 43 and its last field, at 0x45 = 69, is 4 bytes long, which
		// gives the 73 bytes of file length. TimeType values are shown as seconds after
		// 1970-01-01, in decimal and hex.
		string[] lines = Decode(WritePcode(false, false));
		Assert.Equal(new[] {
			"File length: 73 bytes", "Number of Records: 2",
			"Major Rev: 1970-01-01 00:00:07 UTC (7/00000007)", "Minor Rev: 1970-01-01 00:00:09 UTC (9/00000009)" },
			lines.Skip(2).Take(4));
		Assert.Equal(new[] {
			"Record Type: Test record",
			"======================================================================================",
			"Offset Bytes Field Value",
			"------ ----- ----- -----",
			"0000002B 01 00 00 00 Record Number 1",
			"0000002F 00 00 Record Type VI",
			"00000031 02 00 Record Major Revision 2",
			"00000033 03 00 Record Minor Revision 3",
			"00000035 02 00 C3 A9 Name é",
			"00000039 02 00 61 62 Text ab",
			"0000003D 0A 01 02 03 Address 10.1.2.3",
			"00000041 04 03 02 01 Built 1970-07-15 16:57:40 (16909060/01020304)",
			"00000045 05 00 00 00 Day Friday",
			"======================================================================================",
			"End of record type: Test record" }, lines.Skip(9).Take(15));
	}

	[Fact]
	public void ReaderRefusesBadFilesAndStopsAtUnknownOrBrokenRecords()
	{
		byte[] good = WritePcode(false, false);
		// Flipping one bit at each of these header offsets, or cutting the file to 10 bytes, must
		// make Decode throw GEException.
		foreach (int at in new[] { 0, 12, 17, 21, 25 })
		{
			byte[] bad = (byte[])good.Clone();
			bad[at] ^= 0x10;
			Assert.Throws<GEException>(() => Decode(bad));
		}
		Assert.Throws<GEException>(() => Decode(good.Take(10).ToArray()));

		// In incremental mode an unknown record type writes an error line, and the record decoded
		// before it stays in the output.
		string[] lines = Decode(WritePcode(false, false, (PcodeRecordType)9), true);
		Assert.Contains("###ERROR###Unknown pcode record type number 9 encountered.", lines);
		Assert.Contains("End of record type: Test record", lines);

		// The extra VI header has no fields for the decoder to read, and the EndOfStreamException
		// arrives wrapped because the decoder is invoked through reflection.
		var e = Assert.Throws<TargetInvocationException>(() => Decode(WritePcode(false, false, PcodeRecordType.VI)));
		Assert.IsType<EndOfStreamException>(e.InnerException);
	}

	static byte[] Qnx4File(uint byteCount, uint records, params object[] typesAndPayloads)
	{
		var stream = new MemoryStream();
		var writer = new BinaryWriter(stream);
		// 13 leading bytes plus seven uints make a 41-byte header, with the byte count at offset
		// 13 and the record count two uints later.
		writer.Write(0x1122334455667788UL); writer.Write(0xAABBCCDDu); writer.Write((byte)0xEE);
		foreach (uint value in new[] { byteCount, 5u, records, 6u, 7u, 8u, 9u })
			writer.Write(value);
		for (int i = 0; i < typesAndPayloads.Length; i += 2)
		{
			byte[] payload = (byte[])typesAndPayloads[i + 1];
			writer.Write((ushort)(Qnx4PcodeRecordType)typesAndPayloads[i]);
			// Each record is a 2-byte type, a 4-byte number (100 + i, so 100, 102, 104, …) and a
			// 4-byte length counting these 10 bytes plus the payload.
			writer.Write((uint)(100 + i));
			writer.Write((uint)(10 + payload.Length));
			writer.Write(payload);
		}
		return stream.ToArray();
	}

	[Fact]
	public void Qnx4ExtractorKeepsOnlineRecordsAndRewritesHeader()
	{
		byte[] kept1 = { 1, 2, 3 }, kept2 = { 0, 0, 4 }, kept3 = { 5 };
		// Of the two PopDefCommonSymtab records, which differ only in their first payload byte,
		// only the one starting with 0 is kept, as are the TimedTask and EventTask records.
		byte[] source = Qnx4File(999, 99,
			Qnx4PcodeRecordType.TimedTask, kept1,
			Qnx4PcodeRecordType.SymbolAdd, new byte[] { 9, 9 },
			Qnx4PcodeRecordType.PopDefCommonSymtab, kept2,
			Qnx4PcodeRecordType.PopDefCommonSymtab, new byte[] { 1, 0, 4 },
			Qnx4PcodeRecordType.PcodeProgram, new byte[0],
			Qnx4PcodeRecordType.EventTask, kept3);
		string from = Temp(".src"), to = Temp(".dst");
		File.WriteAllBytes(from, source);
		Assert.True(new Qnx4OnlinePcodeExtractor(from, to).DoExtraction(new ErrorContext()));
		byte[] extracted = File.ReadAllBytes(to);
		File.Delete(from); File.Delete(to);

		// The kept records take 13, 13 and 11 bytes, so the byte count becomes 41 + 37 = 78 and
		// the record count 3.
		byte[] expected = Qnx4File(41 + 13 + 13 + 11, 3,
			Qnx4PcodeRecordType.TimedTask, kept1, Qnx4PcodeRecordType.PopDefCommonSymtab, kept2, Qnx4PcodeRecordType.EventTask, kept3);
		// the record numbers are kept as they were in the source
		expected[41 + 13 + 2] = 104; expected[41 + 26 + 2] = 110;
		Assert.Equal(expected, extracted);
	}
}
