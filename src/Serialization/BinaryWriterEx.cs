using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using QuataTro.Automation;
using QuataTro.InternalInterfaces;

namespace QuataTro.Util
{
    /// <summary>
    /// This method extends the BinaryWriter class to specify some 
    /// common binary writing methods between pcode and flash writers.
    /// </summary>
    public abstract class BinaryWriterEx : BinaryWriter, IBinaryWriter
    {
        /// <summary>
        /// Everything written through this class goes to the MemoryStream created in the
        /// constructor. The stream passed in is kept in m_OutputStream, and no method of this class
        /// writes to it.
        /// </summary>
        protected IBuildContext m_BuildContext;
        protected Encoding m_Encoder;
        protected ushort m_NumRecords;
        protected Stream m_OutputStream;
        protected bool m_EndWithCrc16;
        protected bool m_EndWithCrc32;
        private bool m_Building;

        /// <summary>
        /// This is static, so every writer in the process shares it. The top entry is the current
        /// record-number counter, and the static constructor seeds one so the stack starts
        /// non-empty. Every method here that pops needs at least one entry, or Stack.Pop throws
        /// InvalidOperationException.
        /// </summary>
        protected static Stack<UInt32> m_NextRecordNumbers = new Stack<uint>();
        static BinaryWriterEx()
        {
            m_NextRecordNumbers.Push(0);
        }

        /// <summary>
        /// The base writer targets a fresh MemoryStream, not the given stream; CRC16 and CRC32 cast
        /// BaseStream to MemoryStream and depend on this. The base UTF8 encoding serves the
        /// inherited char writes, while strings go through the override below.
        /// </summary>
        public BinaryWriterEx(Stream stream, IBuildContext buildContext)
            : base(new MemoryStream(), Encoding.UTF8)
        {
            GEException.CheckForNullArgument(buildContext, "buildContext");
            m_NumRecords = 0;
            m_BuildContext = buildContext;
            m_Encoder = new UTF8Encoding();
            m_OutputStream = stream;
            m_EndWithCrc16 = false;
            m_EndWithCrc32 = false;
            m_MajorRev = new TimeType(0u);
            m_MinorRev = new TimeType(0u);
            m_Building = false;
        }

        /// <summary>
        /// Reset the next record number to 0.
        /// </summary>
        static public void ResetNextRecordNumber()
        {
            // Replaces only the top counter; outer counters saved by
            // StartNewNextRecordNumberCounter keep their values.
            m_NextRecordNumbers.Pop();
            m_NextRecordNumbers.Push(0);
        }

        /// <summary>
        /// Reset all stacked next record numbers to 0.
        /// </summary>
        static public void ClearAllNextRecordNumbers()
        {
            // Drops every nested counter and leaves exactly one at 0, the same state the static
            // constructor sets up.
            m_NextRecordNumbers.Clear();
            m_NextRecordNumbers.Push(0);
        }

        /// <summary>
        /// Start a new next record number counter.
        /// </summary>
        static public void StartNewNextRecordNumberCounter()
        {
            // Must be paired with EndNewNextRecordNumberCounter. Until then records number from 1
            // again, and the outer counter is left untouched underneath.
            m_NextRecordNumbers.Push(0);
        }

        /// <summary>
        /// End this next record number counter.
        /// </summary>
        static public void EndNewNextRecordNumberCounter()
        {
            // Popping the last counter leaves the stack empty. WritePcodeRecordHeader and
            // ResetNextRecordNumber then throw until a counter is pushed again.
            m_NextRecordNumbers.Pop();
        }

        /// <summary>
        /// Return the build folder.
        /// </summary>
        public string BuildRootFolder { get { return m_BuildContext.BuildRootFolder; } }

        /// <summary>
        /// Write the record number and type after incrementing the number.
        /// </summary>
        /// <param name="recordType">file type</param>
        /// <param name="majorRecordRev">major revision of the pcode record</param>
        /// <param name="minorRecordRev">minor revision of the pcode record</param>
        /// <returns>The record number, a pre-increment of the interface count.</returns>
        public virtual uint WritePcodeRecordHeader(PcodeRecordType recordType, ushort majorRecordRev, ushort minorRecordRev)
        {
            // m_NumRecords counts only headers written by this instance and is incremented with no
            // range check. The record number below is shared by every writer using the same
            // counter level.
            m_NumRecords++;
            // This is a pre-increment. A fresh counter at 0 yields record number 1 and the stored
            // top becomes 1, so the next header gets 2.
            uint nextRecordNumber = m_NextRecordNumbers.Pop();
            m_NextRecordNumbers.Push(++nextRecordNumber); // increment it.
            // Header layout is the uint record number, then the record type at the width of its
            // enum's underlying type, then major and minor revision as ushorts.
            Write(nextRecordNumber);
            Write(recordType);
            Write(majorRecordRev);
            Write(minorRecordRev);
            return nextRecordNumber;
        }   

        /// <summary>
        /// Call ioHandler.ReportError.
        /// </summary>
        /// <param name="loc"></param>
        /// <param name="type"></param>
        /// <param name="message"></param>
        public void ReportError(ILocatable loc, ErrorType type, string message)
        {
            m_BuildContext.ReportError(loc, type, message);
        }

        /// <summary>
        /// Call ioHandler.ReportError.
        /// </summary>
        /// <param name="loc"></param>
        /// <param name="type"></param>
        /// <param name="exception"></param>
        public void ReportError(ILocatable loc, ErrorType type, Exception exception)
        {
            m_BuildContext.ReportError(loc, type, exception);
        }

        /// <summary>
        /// Call ioHandler.ReportError.
        /// </summary>
        /// <param name="loc"></param>
        /// <param name="type"></param>
        /// <param name="exception"></param>
        /// <param name="prefaceMessage"></param>
        public void ReportError(ILocatable loc, ErrorType type, Exception exception, string prefaceMessage)
        {
            m_BuildContext.ReportError(loc, type, exception, prefaceMessage);
        }

        /// <summary>
        /// Call ioHandler.ErrorInfo.Error
        /// </summary>
        public bool HasError { get { return m_BuildContext.HasError; } }

        /// <summary>
        /// Call ioHandler.ErrorInfo.Errors
        /// </summary>
        public int Errors { get { return m_BuildContext.Errors; } }

        /// <summary>
        /// Call ioHandler.ErrorInfo.Warning
        /// </summary>
        public bool HasWarning { get { return m_BuildContext.HasWarning; } }

        /// <summary>
        /// Call ioHandler.ErrorInfo.Warnings
        /// </summary>
        public int Warnings { get { return m_BuildContext.Warnings; } }

        /// <summary>
        /// Gets or set the maximum number of errors that will be encountered before fast exit is invoked.
        /// </summary>
        public uint MaxErrors
        {
            get { return m_BuildContext.MaxErrors; }
            set { m_BuildContext.MaxErrors = value; }
        }

        protected TimeType m_MajorRev;
        protected TimeType m_MinorRev;

        /// <summary>
        /// Used to get and set the MajorRev
        /// </summary>
        public TimeType MajorRevision { get { return m_MajorRev; } set { m_MajorRev = value; } }

        /// <summary>
        /// Used to get and set the MinorRev
        /// </summary>
        public TimeType MinorRevision { get { return m_MinorRev; } set { m_MinorRev = value; } }

        /// <summary>
        /// Gets or sets the position within the current stream.
        /// </summary>
        public Int64 Position { get { return BaseStream.Position; } set { BaseStream.Position = value; } }

        /// <summary>
        /// Passes the pcode revision info of a record type to the build context.
        /// </summary>
        public bool AddPcodeMajorMinorRevInfo(ushort recordType, ushort majorRev, ushort minorRev)
        {
            return m_BuildContext.AddPcodeMajorMinorRevInfo(recordType, majorRev, minorRev);
        }

        /// <summary>
        /// Gets the pcode revisions of a record type from the build context.
        /// </summary>
        public bool GetPcodeRevs(PcodeRecordType recordType, out ushort majorRev, out ushort minorRev)
        {
            return m_BuildContext.GetPcodeRevs((ushort)recordType, out majorRev, out minorRev);
        }

        /// <summary>
        /// Gets the pcode revisions of a record type from the build context.
        /// </summary>
        public bool GetPcodeRevs(ushort recordType, out ushort majorRev, out ushort minorRev)
        {
            return m_BuildContext.GetPcodeRevs(recordType, out majorRev, out minorRev);
        }

        /// <summary>
        /// Writes an entry to the build context's log.
        /// </summary>
        public void WriteLogEntry(string logEntry)
        {
            m_BuildContext.WriteLogEntry(logEntry);
        }

        /// <summary>
        /// Closes the build context's log.
        /// </summary>
        public void CloseLog(string path)
        {
            m_BuildContext.CloseLog(path);
        }

        /// <summary>
        /// Writes out a string in this object's target encoding.
        /// </summary>
        /// <remarks>
        /// Since this is an endian-safe object, there's no worry about typecasting for the length.
        /// </remarks>
        /// <param name="value">String to write</param>
        public override void Write(string value)
        {
            // The length prefix is a ushort, not the 7-bit encoded length used by
            // BinaryWriter.Write(string), so readers must read a ushort first. A null value throws
            // from GetBytes.
            byte[] encCode = m_Encoder.GetBytes(value);
            if (encCode.Length > ushort.MaxValue)
            {
                // First, we truncate that value, byte-wise, then create a 
                // new encoding...in this pass, we assume the encoding is
                // two bytes per character and truncate it down to match
                // that.
                value = value.Substring(0, Math.Min(value.Length, ushort.MaxValue));
                // Example: 40,000 two-byte UTF-8 characters encode to 80,000 bytes. The cut above
                // keeps all 40,000, so the loop trims one character per pass until 32,767
                // characters encode to 65,534 bytes.
                encCode = m_Encoder.GetBytes(value);

                // If it's still too big, continue truncating the string down until
                // it is no longer too big.
                while (encCode.Length > ushort.MaxValue)
                {
                    value = value.Substring(0, value.Length - 1);
                    encCode = m_Encoder.GetBytes(value);
                }
            }
            // The cast cannot drop bits, because the byte count is at most 65,535 by this point.
            Write((ushort)(encCode.Length));
            Write(encCode);
        }

        /// <summary>
        /// Writes a string of a string to a fixed length 8-bit string
        /// </summary>
        /// <remarks>
        /// We don't allow Strings to be serialized as fixed lengths in the normal Stream
        /// serialization techniques because it's a wee bit too dynamic to be able to handle.
        /// However, for a few specific instances in this dialect, we'll cheat to get the 
        /// required results.
        /// </remarks>
        /// <param name="value"></param>
        public void Write(string value, int length)
        {
            // Writes a fixed-width field with no length prefix: the encoded bytes, cut to at most
            // length, then zero bytes up to length. Example: "abc" with length 5 gives 61 62 63 00
            // 00. A negative length makes Substring throw.
            byte[] encCode = m_Encoder.GetBytes(value);
            if (encCode.Length > length)
            {
                // First, we truncate that value, byte-wise, then create a 
                // new encoding...in this pass, we assume the encoding is
                // two bytes per character and truncate it down to match
                // that.
                value = value.Substring(0, Math.Min(value.Length, length));
                encCode = m_Encoder.GetBytes(value);
                // If it's still too big, continue truncating the string down until
                // it is no longer too big.
                while (encCode.Length > length)
                {
                    value = value.Substring(0, value.Length - 1);
                    encCode = m_Encoder.GetBytes(value);
                }
            }
            // When the text fills the field exactly, no zero byte follows, so readers must rely on
            // the width rather than a trailing zero.
            Write(encCode);
            for (int i = length - encCode.Length, j = 0; j < i; j++)
            {
                Write((byte)0);
            }
        }

        /// <summary>
        /// Write IP addresses in network byte order.
        /// </summary>
        /// <param name="value"></param>
        public void Write(System.Net.IPAddress value)
        {
            // Only the first four address bytes are read. BitConverter assembles them in host byte
            // order, so on a little-endian host the first address byte becomes the low byte of the
            // uint passed to Write(uint).
            byte[] bytes = value.GetAddressBytes();
            uint networkValue = BitConverter.ToUInt32(bytes, 0);
            Write(networkValue);
        }

        /// <summary>
        /// Serialize a QuataTro.Automation.TimeType test into a stream.
        /// </summary>
        /// <param name="time"></param>
        public void Write(TimeType time)
        {
            Write(time.Seconds);
        }

        /// <summary>
        /// Serialize a QuataTro.Automation.TimeSpec test into a stream.
        /// </summary>
        /// <param name="timeSpec"></param>
        public void Write(TimeSpec timeSpec)
        {
            Write(timeSpec.Seconds);
            Write(timeSpec.Nanoseconds);
        }

        /// <summary>
        /// Serialize any Enum into a stream.
        /// </summary>
        /// <param name="value"></param>
        public void Write(System.Enum value)
        {
            // The written width follows the enum's underlying type, so changing that type changes
            // the record layout.
            Type enumType = Enum.GetUnderlyingType(value.GetType());
            if (enumType == typeof(ushort))
            {
                Write(Convert.ToUInt16(value));
            }
            else if (enumType == typeof(short))
            {
                Write(Convert.ToInt16(value));
            }
            else if (enumType == typeof(int))
            {
                Write(Convert.ToInt32(value));
            }
            else if (enumType == typeof(uint))
            {
                Write(Convert.ToUInt32(value));
            }
            else if (enumType == typeof(byte))
            {
                Write(Convert.ToByte(value));
            }
            else if (enumType == typeof(sbyte))
            {
                Write(Convert.ToSByte(value));
            }
        }

        /// <summary>
        /// Writes a boxed object to the stream. Handles boxed value
        /// types for each type in this BinaryReader's abilities, as well
        /// as previously defined value types such as IPAddress, and
        /// throws errors when any boxed value types are encountered that
        /// cannot be serialized. 
        /// </summary>
        /// <param name="value"></param>
        public void WriteObject(object value)
        {
            // Each branch defers to the matching Write overload. Strings get the ushort length
            // prefix, while byte[] and char[] are written with no length. A null value matches no
            // branch and reaches the exception.
            if (value is bool)
            {
                Write((bool)value);
            }
            else if (value is byte)
            {
                Write((byte)value);
            }
            else if (value is byte[])
            {
                Write((byte[])value);
            }
            else if (value is double)
            {
                Write((double)value);
            }
            else if (value is short)
            {
                Write((short)value);
            }
            else if (value is int)
            {
                Write((int)value);
            }
            else if (value is ulong)
            {
                Write((ulong)value);
            }
            else if (value is long)
            {
                Write((long)value);
            }
            else if (value is float)
            {
                Write((float)value);
            }
            else if (value is ushort)
            {
                Write((ushort)value);
            }
            else if (value is uint)
            {
                Write((uint)value);
            }
            else if (value is Enum)
            {
                Write((Enum)value);
            }
            else if (value is string)
            {
                Write((string)value);
            }
            else if (value is System.Net.IPAddress)
            {
                Write((System.Net.IPAddress)value);
            }
            else if (value is TimeSpec)
            {
                Write((TimeSpec)value);
            }
            else if (value is TimeType)
            {
                Write((TimeType)value);
            }
            else if (value is sbyte)
            {
                Write((sbyte)value);
            }
            else if (value is char)
            {
                Write((char)value);
            }
            else if (value is char[])
            {
                Write((char[])value);
            }
            else
            {
                throw new GEFatalException("Unknown object Type passed to BinaryPcodeWrite.Write(object value) method.");
            }
        }

        /// <summary>
        /// Add or remove error handlers.
        /// </summary>
        /// <see>QuataTro.Automation.ErrorInfo.ErrorEvent</see>
        public event ErrorContextEventHandler ErrorEvent
        {
            add { m_BuildContext.ErrorEvent += value; }
            remove { m_BuildContext.ErrorEvent -= value; }
        }

        #region IBuildContext Members

        public bool AddRuntimeProcess(string functionKey, short interfaceNum, string[] fileNames)
        {
            return m_BuildContext.AddRuntimeProcess(functionKey, interfaceNum, fileNames);
        }

        public void Clear()
        {
            m_BuildContext.Clear();
        }

        public IRuntimeProcessRecord[] RuntimeProcessRecords { get { return m_BuildContext.RuntimeProcessRecords; } }

        #endregion

        #region IBinaryWriter Members

        public ushort CRC16
        {
            get
            {
                // GetBuffer returns the whole internal buffer, which can be longer than the data,
                // so the CRC covers only bytes 0 up to Position. Moving Position back through the
                // Position property excludes everything after it.
                MemoryStream memStream = BaseStream as MemoryStream;
                byte[] buffer = memStream.GetBuffer();
                return CRC.CalcCrc16(buffer, (int)Position);
            }
        }

        public uint CRC32
        {
            get
            {
                // Same coverage rule as CRC16: only bytes 0 up to Position are included.
                MemoryStream memStream = BaseStream as MemoryStream;
                byte[] buffer = memStream.GetBuffer();
                return CRC.CalcCrc32(buffer, (int)Position);
            }
        }

        public bool EndWithCrc16
        {
            // This class only stores the flag; nothing here appends a CRC.
            get { return m_EndWithCrc16; }
            set { m_EndWithCrc16 = value; }
        }

        public bool EndWithCrc32
        {
            get { return m_EndWithCrc32; }
            set { m_EndWithCrc32 = value; }
        }

        #endregion
        #region IErrorContext Members

        public IErrorContextItem[] Items { get { return m_BuildContext.Items; } }

        #endregion
        #region IBuildContext Members


        public bool Building
        {
            get
            {
                // Held locally; unlike the other build-context members, it is not forwarded to
                // m_BuildContext.
                return this.m_Building;
            }
            set
            {
                this.m_Building = value;
            }
        }

        #endregion
        #region IBuildContext Members


        public bool IncrementalBuild
        {
            get
            {
                return m_BuildContext.IncrementalBuild;
            }
            // Assignments are discarded; the value always comes from the build context.
            set
            {
            }
        }

        #endregion
        #region IBuildContext Members

        public bool FullDownloadRequired
        {
            get
            {
                // this flag is not used by pcode.
                return false;
            }
            // Assignments are discarded, and the getter always returns false.
            set
            {
            }
        }

        #endregion
    }
}
