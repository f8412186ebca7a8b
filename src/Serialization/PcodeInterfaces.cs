using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace QuataTro.InternalInterfaces
{
	/// <summary>
	/// The type of a binary pcode record; written and read as its underlying ushort.
	/// </summary>
	public enum PcodeRecordType : ushort
	{
		VI
	}

	/// <summary>
	/// The type of a record of a QNX4 controller's pcode file; written and read as its underlying ushort.
	/// </summary>
	public enum Qnx4PcodeRecordType : ushort
	{
		PopDefMainRoutine,
		TaskReference,
		TimedTask,
		EventTask,
		WmgGroupMember,
		PopDefCommonSymtab,
		SoftwarePiece,
		SymbolAdd,
		SymbolDelete,
		SymbolChange,
		ElementAdd,
		ElementDelete,
		ElementChange,
		ElementReplace,
		LibRevision,
		NewSoftware,
		PcodeProgram
	}

	/// <summary>
	/// A writer of binary pcode or flash data.
	/// </summary>
	public interface IBinaryWriter
	{
	}

	/// <summary>
	/// A writer of binary pcode files.
	/// </summary>
	public interface IBinaryPcodeWriter
	{
	}

	/// <summary>
	/// Binary pcode.
	/// </summary>
	public interface IBinaryPcode
	{
	}

	/// <summary>
	/// A writer of binary I/O data.
	/// </summary>
	public interface IBinaryIoWriter
	{
	}

	/// <summary>
	/// A class that decodes pcode records: BinaryPcodeReader looks for the classes with this interface
	/// and calls their public static PcodeRecordType[] GetBinaryPcodeRecordTypes() and
	/// IDecodedBinaryPcodeRecord DecodePcodeData(IBinaryPcodeReader reader).
	/// </summary>
	public interface IBinaryPcodeAble
	{
	}

	/// <summary>
	/// The reader a pcode record is decoded from.
	/// </summary>
	public interface IBinaryPcodeReader
	{
		long Position { get; set; }
		bool ReadBoolean();
		byte ReadByte();
		sbyte ReadSByte();
		byte[] ReadBytes(int count);
		short ReadInt16();
		ushort ReadUInt16();
		int ReadInt32();
		uint ReadUInt32();
		float ReadSingle();
		double ReadDouble();
		string ReadString();
		uint ReadTimeType();
	}

	/// <summary>
	/// A decoded pcode record: one row for each field (or a sub record).
	/// </summary>
	public interface IDecodedBinaryPcodeRecord
	{
		string RecordName { get; }
		int FieldCount { get; }
		List<IDecodedBinaryPcodeRecord> SubRecords { get; }
		StringCollection FieldOffsets { get; }
		StringCollection HexBytes { get; }
		StringCollection FieldNames { get; }
		StringCollection FormattedValues { get; }
	}

	/// <summary>
	/// Decoded binary pcode.
	/// </summary>
	public interface IDecodedBinaryPcode
	{
	}

	/// <summary>
	/// Gets the choices offered for a string value.
	/// </summary>
	public delegate string[] GetStringChoicesHandler();
}
