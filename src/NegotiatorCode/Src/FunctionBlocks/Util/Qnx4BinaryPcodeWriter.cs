/*
 * Writes controller pcode records into an in-memory base stream; on Close, it prepends a file
 * header and copies everything to the output stream. StartNewRecord writes a record's type, its
 * number and a zero byte-count placeholder, and pushes the record's start position and placeholder
 * position. CloseRecord pops both and patches the placeholder with the record's length, so records
 * may nest but must be closed in reverse order of opening. Only records closed at the outermost
 * level are added to m_NumRecords, which the pcode header reports. The ddr flag given at
 * construction selects which of two header layouts Close writes.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using QuataTro.Automation;
using QuataTro.Config.ProductDef;
using QuataTro.InternalInterfaces;

namespace QuataTro.Util
{
    public class Qnx4BinaryPcodeWriter : BinaryWriterEx, IQnx4BinaryPcodeWriter
    {
        /// <summary>
        /// The magic strings are encoded through m_Encoder at the very start of the finished
        /// output: the first for a pcode header, the second for a DDR header.
        /// </summary>
        const string m_PcodeMagicString = "uc2000_pcode";
        const string m_DDRMagicString = "uc2000_dcbs";
        IQnx4ControllerDevice m_Device;
        /// <summary>
        /// Used as stacks kept in step: each StartNewRecord pushes one entry onto both, and each
        /// CloseRecord pops one from both.
        /// </summary>
        ArrayList m_StartPositions;
        ArrayList m_ByteCountPositions;
        /// <summary>
        /// Chooses the header layout in Close and is fixed for the writer's lifetime.
        /// </summary>
        bool m_DDR;
        
        public Qnx4BinaryPcodeWriter(IQnx4ControllerDevice device, Stream stream, IBuildContext buildContext,bool ddr) :
            base(stream,buildContext)
        {
            GEException.CheckForNullArgument(device, "device");
            m_Device = device;
            m_StartPositions = new ArrayList();
            m_ByteCountPositions = new ArrayList();
            m_DDR= ddr;
        }

        /// <summary>
        /// Blocks the base header writer, because records in this format must begin through
        /// StartNewRecord so their byte count can be patched later.
        /// </summary>
        public override uint WritePcodeRecordHeader(PcodeRecordType recordType, ushort majorRecordRev, ushort minorRecordRev)
        {
            throw new GEFatalException("DO NOT USE - use StartNewRecord(MarkVIPcodeRecordType recordTupe) instead");
        }

        /// <summary>
        /// For record types whose number the device assigns. It rejects the three types that take
        /// an explicit number, and it rejects NoRecordInPlace. Layout written: type, record number,
        /// then a UInt32 zero that CloseRecord overwrites.
        /// </summary>
        public uint StartNewRecord(Qnx4PcodeRecordType recordType)
        {
            switch (recordType)
            {
                case Qnx4PcodeRecordType.VarDescription:
                case Qnx4PcodeRecordType.LibReference:
                case Qnx4PcodeRecordType.DifferentDeviceLibDef:
                    throw new GEFatalException( "StartNewRecord(Qnx4PcodeRecordType recordType) should not be called for this record type:" + recordType.ToString());
                case Qnx4PcodeRecordType.UnknownPre13FBItem1:
                default:
                    if (recordType == Qnx4PcodeRecordType.NoRecordInPlace)
                    {
                        throw new GEFatalException("StartNewRecord(Qnx4PcodeRecordType recordType) should not be called for this record type:" + recordType.ToString());
                    }
                    m_StartPositions.Add(this.Position);
                    base.Write(recordType);
                    // The number comes from the device, so records written through this overload
                    // share the device's numbering.
                    UInt32 nextRecordNumber = ((IQnx4ControllerDeviceInternal)m_Device).NextPcodeRecordNumber;
                    Write(nextRecordNumber);
                    m_ByteCountPositions.Add(this.Position);
                    Write((UInt32)0);
                    return nextRecordNumber;
            }
           
        }

        /// <summary>
        /// Accepts only VarDescription, LibReference and DifferentDeviceLibDef, for which the
        /// caller supplies the record number; every other type throws in the default branch.
        /// </summary>
        public uint StartNewRecord(Qnx4PcodeRecordType recordType,uint recordNumber)
        {
            switch (recordType)
            {
                case Qnx4PcodeRecordType.VarDescription:
                case Qnx4PcodeRecordType.LibReference:
                case Qnx4PcodeRecordType.DifferentDeviceLibDef:
                    break;
                case Qnx4PcodeRecordType.UnknownPre13FBItem1:
                default:
                    throw new GEFatalException("StartNewRecord(Qnx4PcodeRecordType recordType, uint recordNumber) should not be called for this record type:" + recordType.ToString());
            }

            if (recordType == Qnx4PcodeRecordType.NoRecordInPlace)
            {
                throw new GEFatalException("StartNewRecord(Qnx4PcodeRecordType recordType) should not be called for this record type:" + recordType.ToString());
            }
            m_StartPositions.Add(this.Position);
            base.Write(recordType);
            Write(recordNumber);
            m_ByteCountPositions.Add(this.Position);
            Write((UInt32)0);
            return recordNumber;
           
        }

   

        /// <summary>
        /// Must be called once for each StartNewRecord. The byte count runs from the start of the
        /// type field to the current position, so it includes the record's own header; for example,
        /// start 100 and end 140 writes 40. After patching, the position returns to the end so
        /// writing continues after the record.
        /// </summary>
        public void CloseRecord()
        {
            long recordEnd = this.Position;

            long startingPos = (long) m_StartPositions[m_StartPositions.Count - 1];
            m_StartPositions.RemoveAt(m_StartPositions.Count-1);
            long byteCount = recordEnd - startingPos;

            long byteCountPos = (long) m_ByteCountPositions[m_ByteCountPositions.Count-1];
            m_ByteCountPositions.RemoveAt(m_ByteCountPositions.Count-1);
            if (byteCount < 0 || byteCountPos < startingPos)
            {
                throw new GEFatalException("Corrupted pcode stream");  //shouldn't ever get here
            }
            this.Position = byteCountPos;
            base.Write((UInt32) byteCount);
            this.Position = recordEnd;
            // An empty stack after the pop means the record just closed was outermost.
            if (m_ByteCountPositions.Count == 0)
            {
                m_NumRecords++; // record is not contained within another record, so count it as a record
            }
        }



        /// <summary>
        /// Expects the base stream to be a MemoryStream holding all the record bytes. It builds the
        /// header in a second buffer, appends those bytes, writes the result to m_OutputStream,
        /// then closes the output stream, the header writer and the base writer.
        /// </summary>
        public override void Close()
        {   // write the final checksum etc to the header
            MemoryStream stream = this.BaseStream as MemoryStream;
            Byte[] baseArray= stream.ToArray();
            //create a new stream, plus room for the header
            MemoryStream newstream = new MemoryStream((int)stream.Position + 256);
            BinaryWriter writer = new BinaryWriter(newstream, Encoding.UTF8);
            Byte[] bytes;

            if (m_DDR)
            {
                bytes = m_Encoder.GetBytes(m_DDRMagicString);
                writer.Write(bytes);
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((UInt32)(stream.Position + 61));
                writer.Write((UInt32)1);
                TimeType revDate = m_Device.DynamicDataRecorders.DdrRevision;
                writer.Write(revDate.Seconds);
                //write the number of recorders to follow here
                UInt32 recorderCount = 0;
                // Counts only recorders that have at least one variable; empty recorders are left
                // out of the count.
                foreach (IDynamicDataRecorder recorder in m_Device.DynamicDataRecorders)
                {
                    if (recorder.Variables.Count > 0)
                    {
                        recorderCount++;
                    }
                }
                writer.Write(recorderCount);
                writer.Write((UInt32)0);//dcs_comment
                writer.Write((UInt32)0);//dcs_def
                writer.Write((UInt32)0);//spare
                writer.Write((UInt32)0);//pad
                writer.Write((UInt32)0);//pad
                writer.Write((UInt32)0);//pad
                writer.Write((UInt32)0);//pad
                writer.Write((UInt32)0);//pad
            }
            else
            {
                bytes = m_Encoder.GetBytes(m_PcodeMagicString);
                writer.Write(bytes);
                //write a zero byte delimiter
                writer.Write((byte)0);
                // write the checksum
                writer.Write((UInt32)(stream.Position + 41));
                //write the compiler revision
                writer.Write(m_Device.PcodeRev);
                //write the number of records
                writer.Write((UInt32)m_NumRecords);
                // write function block library revisions
                Version minorVersion = null;
                Version majorVersion = null;
                // The first Standard library found fills the first revision slot and the second
                // fills the next; a third throws. Null and non-Standard libraries are skipped, and
                // an empty slot is written as 0.
                foreach (IBlockLibrary library in m_Device.Libraries)
                {
                    if (library != null && library.LibType == LibraryType.Standard)
                    {
                        Version thisVersion = Version.Parse(library.Version);
                        if (minorVersion == null)
                            minorVersion = thisVersion;
                        else if (majorVersion == null)
                            majorVersion = thisVersion;
                        else
                            throw new GEFatalException("MarkVI device can only have two function block libraries");
                    }
                }
                UInt32 rev = 0;
                if (minorVersion != null)
                {
                    rev = (uint)minorVersion.Major;
                    rev <<= 8;
                    rev |= (uint)minorVersion.Minor;
                    rev <<= 8;
                    rev |= (uint)minorVersion.Patch;
                    rev <<= 8;
                    rev |= (uint)minorVersion.Release;
                }
                writer.Write(rev);
                rev = 0;
                if (majorVersion != null)
                {
                    rev = (uint)majorVersion.Major;
                    rev <<= 8;
                    rev |= (uint)majorVersion.Minor;
                    rev <<= 8;
                    rev |= (uint)majorVersion.Patch;
                    rev <<= 8;
                    rev |= (uint)majorVersion.Release;
                }
                writer.Write(rev);
                //write the major and minor device revisions regardless of whether the device type reports them or not
                writer.Write(m_Device.MajorRevision.Seconds);
                writer.Write(m_Device.MinorRevision.Seconds);
            }
            // write out the record data after the header
            writer.Write(baseArray);
            writer.Flush();
            // The header writer's position equals the header length plus the record bytes, so the
            // whole combined buffer is copied.
            m_OutputStream.Write(newstream.ToArray(), 0, (int)writer.BaseStream.Position);
            m_OutputStream.Close();
            writer.Close();
            base.Close();
        }

        #region IQnx4BinaryPcodeWriter Members

        /// <summary>
        /// The variable writes its own pcode reference through this writer.
        /// </summary>
        public void Write(IQnx4Variable var)
        {
            IQnx4VariableInternal iVar = var as IQnx4VariableInternal;
            iVar.PcodeVarReference(this);
        }
        #endregion
        #region IQnx4BinaryPcodeWriter Overrides

        /// <summary>
        /// Writes only the encoded bytes, with no length prefix or terminator, so callers add any
        /// delimiter themselves, as the pcode header in Close does with a zero byte after the magic
        /// string.
        /// </summary>
        public override void Write(string value)
        {
            Byte[] bytes = m_Encoder.GetBytes(value);
            Write(bytes);
        }


        #endregion
        
    }
}
