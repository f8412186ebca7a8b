/*
 * Reads a binary pcode stream and writes a readable, column-aligned dump of its records to a text
 * file. The constructor checks the fixed file header, keeps the record count and two revision
 * stamps, then uses reflection to build a table from record type to a static decode method,
 * scanning the entry assembly and the assemblies it references. DecodePcodeToFile walks the
 * records. For each one it reads the header to pick a decoder, rewinds, and passes this reader to
 * that decoder, which consumes the record. Error reporting is delegated to an inner ErrorContext.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using QuataTro.Automation;
using QuataTro.InternalInterfaces;

namespace QuataTro.Util
{
    #region Classes BinaryPcodeReader

    /// <summary>
    /// Extends BinaryReader, so every numeric read is little-endian and advances the shared stream
    /// position that the record decoders also move.
    /// </summary>
    public class BinaryPcodeReader : BinaryReader, IBinaryPcodeReader, IErrorContext
    {
        #region Constructor

        /// <summary>
        /// Leaves the stream positioned just past a 43-byte header: 12 magic bytes, a zero byte,
        /// then 4+4+2+2+2+4+4+4+4 bytes of fields. Any mismatch closes the reader, which closes the
        /// stream, before throwing.
        /// </summary>
        public BinaryPcodeReader(Stream stream)
            : base(stream, Encoding.UTF8)
        {
            m_ErrorContext = new ErrorContext();
            m_Encoder = new UTF8Encoding();
            m_ScannedAssemblies = new StringDictionary();
            m_PcodeDecodeMethods = new HybridDictionary(1024);
            m_TableFormat = "";

            // The 12 UTF-8 bytes of this text are the expected magic at the start of the stream.
            byte[] desiredName = m_Encoder.GetBytes("ge2003_pcode");
            byte[] fileName = ReadBytes(desiredName.GetLength(0));
            // ReadBytes returns fewer bytes at end of stream instead of throwing, so a file
            // shorter than the magic is caught here before the byte loop indexes past its end.
            if (fileName.Length < desiredName.GetLength(0))
            {
                this.Close();
                throw new GEException(Automation.ExceptionResources.InvalidPcodeFile);
            }
            for (int i = 0; i < desiredName.GetLength(0); i++)
            {
                if (desiredName[i] != fileName[i])
                {
                    this.Close();
                    throw new GEException(Automation.ExceptionResources.InvalidPcodeFile);
                }
            }
            if (ReadByte() != 0)
            {
                this.Close();
                throw new GEException(Automation.ExceptionResources.InvalidPcodeFile);
            }

            // The size is read so the following fields line up, but nothing below uses it.
            uint pcodeUncompressedSize = ReadUInt32();

            if (ReadUInt32() != 0)
            {
                this.Close();
                throw new GEException(Automation.ExceptionResources.InvalidPcodeFile);
            }
            if (ReadUInt16() != 1)
            {
                this.Close();
                throw new GEException(Automation.ExceptionResources.InvalidPcodeFile);
            }
            // Short-circuits: if the first value is not 1, the second is never read, and the
            // reader throws either way.
            if ((ReadUInt16() != 1) ||
                (ReadUInt16() != 1))
            {
                this.Close();
                throw new GEException(Automation.ExceptionResources.InvalidPcodeFile);
            }

            // Kept only to be printed in the dump. The decode loop stops at end of stream, not at
            // this count.
            m_NumberOfRecords = ReadUInt32();
            m_MajorRev = new Automation.TimeType(ReadUInt32());
            m_MinorRev = new Automation.TimeType(ReadUInt32());

            // private read 4 bytes
            uint dumpLevel = ReadUInt32();

            // GetEntryAssembly is null when there is no managed entry point, such as under some
            // hosts. The assembly of the calling method is then used as the root of the scan.
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
                assembly = Assembly.GetCallingAssembly();

            HighPerfTimer timer = new HighPerfTimer();
            timer.Start();

            LoadPcodeWriters(assembly);
            timer.Stop();
            GeTrace.WriteLineIf(GeTrace.TraceVerbose,
                "loadpcodewriters took " + timer.Duration + " seconds");
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Depth-first over the given assembly and, recursively, its non-framework references.
        /// Every type implementing IBinaryPcodeAble must expose the two static methods with the
        /// exact signatures checked below, or the whole load fails with GEFatalException.
        /// </summary>
        private void LoadPcodeWriters(Assembly assembly)
        {
            Console.WriteLine("LoadPcodeWriters called for assembly " + assembly.FullName);

            Type[] assemblyTypes = assembly.GetTypes();
            for (int t = 0;
                    t < assemblyTypes.Length;
                    t++)
            {
                Type assemblyType = assemblyTypes[t];

                // Matches the interface by its simple name only, so any interface of that name
                // counts, whatever its namespace.
                if (assemblyType.GetInterface("IBinaryPcodeAble") != null)
                {
                    MethodInfo getRecordTypesMethod = assemblyType.GetMethod("GetBinaryPcodeRecordTypes");
                    if (getRecordTypesMethod == null ||
                        !getRecordTypesMethod.IsStatic ||
                        getRecordTypesMethod.ReturnType != typeof(PcodeRecordType[]) ||
                        getRecordTypesMethod.GetParameters().Length != 0)
                    {
                        throw new GEFatalException("public static PcodeRecordType[] GetBinaryPcodeRecordTypes() method not correctly implemented by " + assemblyType.FullName);
                    }

                    // The message below speaks of an int result, but the check requires
                    // IDecodedBinaryPcodeRecord as the return type.
                    MethodInfo decodePcodeDataMethod = assemblyType.GetMethod("DecodePcodeData");

                    if (decodePcodeDataMethod == null ||
                        !decodePcodeDataMethod.IsStatic ||
                        decodePcodeDataMethod.ReturnType != typeof(IDecodedBinaryPcodeRecord) ||
                        decodePcodeDataMethod.GetParameters().Length != 1 ||
                        decodePcodeDataMethod.GetParameters()[0].ParameterType != typeof(IBinaryPcodeReader))
                    {
                        throw new GEFatalException("public static int DecodePcodeData(IBinaryPcodeReader reader) method not correctly implemented by " + assemblyType.FullName);
                    }

                    // Invoked with null as target because the method was checked to be static. A
                    // null array simply registers nothing for this type.
                    PcodeRecordType[] recordTypesHandled = (PcodeRecordType[])getRecordTypesMethod.Invoke(null, null);
                    if (recordTypesHandled != null)
                    {
                        for (int r = 0; r < recordTypesHandled.Length; r++)
                        {
                            PcodeRecordType recordTypeHandled = recordTypesHandled[r];
                            // The first type found for a record type keeps it. Later duplicates,
                            // in this assembly or in ones scanned later, are silently ignored.
                            if (!m_PcodeDecodeMethods.Contains(recordTypeHandled))
                                m_PcodeDecodeMethods.Add(recordTypeHandled, decodePcodeDataMethod);
                        }
                    }
                }
            }

            AssemblyName[] referencedAssemblies = assembly.GetReferencedAssemblies();
            for (int r = 0; r < referencedAssemblies.Length; r++)
            {
                AssemblyName referencedAssemblyName = referencedAssemblies[r];
                // Skips framework assemblies by name. The length tests keep Substring from
                // throwing on short names, e.g. "Sys" (length 3) is not treated as System and is
                // scanned.
                if (referencedAssemblyName.Name != "mscorlib" &&
                    (referencedAssemblyName.Name.Length < 6 || referencedAssemblyName.Name.Substring(0, 6) != "System") &&
                    (referencedAssemblyName.Name.Length < 9 || referencedAssemblyName.Name.Substring(0, 9) != "Microsoft"))
                {
                    // Keyed by simple name, so each referenced assembly is loaded and scanned at
                    // most once per reader, even when several assemblies reference it.
                    if (!m_ScannedAssemblies.ContainsKey(referencedAssemblyName.Name))
                    {
                        m_ScannedAssemblies.Add(referencedAssemblyName.Name, "");
                        Assembly referencedAssembly = Assembly.Load(referencedAssemblyName.FullName);
                        LoadPcodeWriters(referencedAssembly);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a record type no scanned assembly registered, because the
        /// HybridDictionary indexer yields null for a missing key.
        /// </summary>
        private MethodInfo GetDecodeMethod(PcodeRecordType recordType)
        {
            return m_PcodeDecodeMethods[recordType] as MethodInfo;
        }
        #endregion

        #region IErrorContext Members

        public void ReportError(ILocatable loc, Automation.ErrorType type, string message)
        {
            m_ErrorContext.ReportError(loc, type, message);
        }

        public void ReportError(ILocatable loc, Automation.ErrorType type, Exception exception)
        {
            m_ErrorContext.ReportError(loc, type, exception);
        }

        public void ReportError(ILocatable loc, Automation.ErrorType type, Exception exception, string prefaceMessage)
        {
            m_ErrorContext.ReportError(loc, type, exception, prefaceMessage);
        }
        #endregion

        #region IErrorData Members

        public void Clear()
        {
            m_ErrorContext.Clear();
        }

        public bool HasError
        {
            get { return m_ErrorContext.HasError; }
        }

        public int Errors
        {
            get { return m_ErrorContext.Errors; }
        }

        public bool HasWarning
        {
            get { return m_ErrorContext.HasWarning; }
        }

        public int Warnings
        {
            get { return m_ErrorContext.Warnings; }
        }
        #endregion

        #region IBinaryPcodeReader Members

        /// <summary>
        /// Reads and writes the underlying stream directly. Setting it is how callers rewind, so
        /// the stream must be seekable.
        /// </summary>
        public long Position
        {
            get 
            { 
                return BaseStream.Position; 
            }
            set
            {
                BaseStream.Position = value;
            }
        }

        public long Length
        {
            get
            {
                return BaseStream.Length;
            }
        }

        /// <summary>
        /// Consumes 10 bytes: a 4-byte record number, then 2-byte type, major and minor revisions.
        /// Returns true unconditionally, so callers get no end-of-data signal from it.
        /// </summary>
        public bool ReadPcodeRecordHeader(out uint recordNumber, out PcodeRecordType recordType, out ushort majorRecordRev, out ushort minorRecordRev)
        {
            recordNumber = ReadUInt32();
            recordType = (PcodeRecordType)ReadUInt16();
            majorRecordRev = ReadUInt16();
            minorRecordRev = ReadUInt16();

            return true;
        }

        /// <summary>
        /// Replaces BinaryReader's 7-bit-encoded length prefix with a 16-bit one. For example,
        /// bytes 03 00 61 62 63 give "abc". At end of stream fewer bytes are decoded rather than an
        /// exception being thrown.
        /// </summary>
        public override string ReadString()
        {
            ushort size = ReadUInt16();

            // read bytes with padding and decode it.
            byte[] padded = ReadBytes(size);
            return m_Encoder.GetString(padded);
        }

        public uint ReadTimeType()
        {
            return ReadUInt32();
        }

        public event ErrorContextEventHandler ErrorEvent
        {
            add
            {
                m_ErrorContext.ErrorEvent += value;
            }

            remove
            {
                m_ErrorContext.ErrorEvent -= value;
            }
        }

        public Automation.TimeType MajorRevision
        {
            get
            {
                return m_MajorRev;
            }
        }

        public Automation.TimeType MinorRevision
        {
            get
            {
                return m_MinorRev;
            }
        }

        /// <summary>
        /// The finally restores the position even when the read throws at end of stream, so a
        /// failed peek leaves the reader where it was.
        /// </summary>
        public ushort PeekUShort()
        {
            long savedPosition = Position;
            try
            {
                return ReadUInt16();
            }
            finally
            {
                Position = savedPosition;
            }
        }

        /// <summary>
        /// Decodes every record first and writes them afterwards, because column widths depend on
        /// all records. When incrementalDownloadTest is set, the decode timestamp and the revision
        /// lines are left out, so the output does not depend on the current time or the revision
        /// stamps.
        /// </summary>
        public void DecodePcodeToFile(string outputFileName, bool incrementalDownloadTest)
        {
            ArrayList decodedRecords = new ArrayList();

            FileStream fileStream = new FileStream(outputFileName, FileMode.Create, FileAccess.Write, FileShare.Read);
            using StreamWriter output = new StreamWriter(fileStream, Encoding.Default);

            if (!incrementalDownloadTest)
            {
                output.WriteLine("Decoded binary pcode for file: " + outputFileName);
                output.WriteLine("Decoded: " + DateTime.Now.ToString());
            }

            output.WriteLine("File length: " + Length + " bytes");

            long lastPosition = -1;
            // Assumes records are laid out back to back from the current position, which after
            // construction is just past the file header.
            while (Position < Length)
            {
                // Stop if the previous record did not advance the position
                long currentPosition = Position;
                // Guards against a decoder that consumes nothing, which would otherwise loop
                // forever on the same record.
                if (currentPosition == lastPosition)
                    break;
                lastPosition = currentPosition;

                // Read the header for the next record
                uint recordNumber;
                PcodeRecordType recordType;
                ushort majorRecordRev;
                ushort minorRecordRev;

                // Only the type is used here. The header is read to choose a decoder, and the
                // position is then rewound so the decoder reads the whole record, header included.
                ReadPcodeRecordHeader(out recordNumber, out recordType, out majorRecordRev, out minorRecordRev);

                // Reset back to the start of the record
                Position = currentPosition;

                // Find the decoder to decode the record
                MethodInfo method = GetDecodeMethod(recordType);
                if (method == null)
                {
                    // Without a decoder the record's length is unknown, so decoding stops here.
                    // The records already decoded are still written below.
                    output.WriteLine("###ERROR###Unknown pcode record type number " + recordType + " encountered.");
                    output.WriteLine(" ");
                    break;
                }

                // Decode the record
                IDecodedBinaryPcodeRecord decodedRecord = null;
                try
                {
                    Object[] args = new Object[1];
                    args[0] = this;
                    // The decoder receives this reader and is expected to leave the position at
                    // the start of the next record.
                    decodedRecord = (IDecodedBinaryPcodeRecord)method.Invoke(null, args);
                }
                catch (TargetInvocationException exc)
                {
                    string excMessage = exc.InnerException.Message;
                    // The output is closed before the original exception is rethrown, so the file
                    // keeps the lines written so far.
                    output.Close();
                    throw;
                }
                decodedRecords.Add(decodedRecord);
            }

            // Widths start at 5, so headings such as "Bytes" and "Field" still fit. The hex column
            // is then capped at 30 while field names are not capped.
            int maxHexByteLength = 5;
            int maxFieldNameLength = 5;
            foreach (IDecodedBinaryPcodeRecord decodedRecord in decodedRecords)
            {
                CalcMaxHexAndFieldNameLengths(decodedRecord, ref maxHexByteLength, ref maxFieldNameLength);
            }
            maxHexByteLength = Math.Min(30, maxHexByteLength);
            // For example, hex width 12 and name width 8 give "{0,-10}   {1,-12}   {2,-8}   {3}",
            // meaning offset padded to 10, hex to 12, name to 8, then the value unpadded.
            m_TableFormat = "{0,-10}   {1,-" + maxHexByteLength + "}   {2,-" + maxFieldNameLength + "}   {3}";

            output.WriteLine("Number of Records: " + m_NumberOfRecords);
            if (!incrementalDownloadTest)
            {
                output.WriteLine("Major Rev: " + (string)m_MajorRev + " UTC (" + m_MajorRev.Seconds + "/" + m_MajorRev.Seconds.ToString("X8") + ")");
                output.WriteLine("Minor Rev: " + (string)m_MinorRev + " UTC (" + m_MinorRev.Seconds + "/" + m_MinorRev.Seconds.ToString("X8") + ")");
            }
            output.WriteLine("======================================================================================");
            output.WriteLine(" ");
            output.WriteLine(" ");
            foreach (IDecodedBinaryPcodeRecord decodedRecord in decodedRecords)
            {
                OutputDecodedRecord(output, decodedRecord);
            }

            output.Close();
        }

        /// <summary>
        /// A field that holds a sub-record adds nothing itself. The sub-record's own fields are
        /// measured instead, to any depth.
        /// </summary>
        private void CalcMaxHexAndFieldNameLengths(IDecodedBinaryPcodeRecord decodedRecord, ref int lenHexBytes, ref int lenFieldName)
        {
            for (int fieldNum = 0; fieldNum < decodedRecord.FieldCount; fieldNum++)
            {
                IDecodedBinaryPcodeRecord subRecord = decodedRecord.SubRecords[fieldNum];
                if (subRecord == null)
                {
                    lenHexBytes = Math.Max(lenHexBytes, decodedRecord.HexBytes[fieldNum].Length);
                    lenFieldName = Math.Max(lenFieldName, decodedRecord.FieldNames[fieldNum].Length);
                }
                else
                {
                    CalcMaxHexAndFieldNameLengths(subRecord, ref lenHexBytes, ref lenFieldName);
                }
            }
        }

        /// <summary>
        /// Uses m_TableFormat, so it must run after DecodePcodeToFile has set the widths.
        /// Sub-records are printed inline as nested blocks in field order.
        /// </summary>
        private void OutputDecodedRecord(StreamWriter output, IDecodedBinaryPcodeRecord decodedRecord)
        {
            output.WriteLine("Record Type: {0}", decodedRecord.RecordName);
            output.WriteLine("======================================================================================");
            output.WriteLine(m_TableFormat, "Offset", "Bytes", "Field", "Value");
            output.WriteLine(m_TableFormat, "------", "-----", "-----", "-----");

            for (int fieldNum = 0; fieldNum < decodedRecord.FieldCount; fieldNum++)
            {
                IDecodedBinaryPcodeRecord subRecord = decodedRecord.SubRecords[fieldNum];
                if (subRecord == null)
                {
                    string offset = decodedRecord.FieldOffsets[fieldNum];
                    string hexBytes = decodedRecord.HexBytes[fieldNum];
                    string fieldName = decodedRecord.FieldNames[fieldNum];
                    string value = decodedRecord.FormattedValues[fieldNum];

                    // Hex wider than the 30-character cap would push the other columns out of
                    // line, so it gets a row of its own and the name and value go on the next row.
                    if (hexBytes.Length > 30)
                    {
                        output.WriteLine(m_TableFormat, offset, hexBytes, "", "");
                        output.WriteLine(m_TableFormat, "", "", fieldName, value);
                    }
                    else
                    {
                        output.WriteLine(m_TableFormat, offset, hexBytes, fieldName, value);
                    }
                }
                else
                {
                    OutputDecodedRecord(output, subRecord);
                }
            }

            output.WriteLine("======================================================================================");
            output.WriteLine("End of record type: {0}", decodedRecord.RecordName);
            output.WriteLine(" ");
        }
        #endregion

        #region IReportErrorEvents Members

        public Automation.IErrorContextItem[] Items
        {
            get
            {
                return m_ErrorContext.Items;
            }
        }
        #endregion

        #region Class Members

        /// <summary>
        /// Receives all IErrorContext and IErrorData calls made on this reader.
        /// </summary>
        ErrorContext m_ErrorContext;
        System.Text.Encoding m_Encoder;
        uint m_NumberOfRecords;
        Automation.TimeType m_MajorRev;
        Automation.TimeType m_MinorRev;
        /// <summary>
        /// Simple assembly names already scanned; only the keys matter.
        /// </summary>
        StringDictionary m_ScannedAssemblies;
        /// <summary>
        /// Maps PcodeRecordType to the static DecodePcodeData MethodInfo that handles it, filled
        /// once during construction.
        /// </summary>
        HybridDictionary m_PcodeDecodeMethods;
        /// <summary>
        /// Empty until DecodePcodeToFile computes the column widths.
        /// </summary>
        string m_TableFormat;
        #endregion
    }
    #endregion

    #region Class Helper

    public class DecodedBinaryPcodeRecordOptions
    {
        /// <summary>
        /// Static, so one setting is shared by every reader in the process.
        /// </summary>
        public static bool bSuppressRecordNumbers;

    }
    #endregion
}
