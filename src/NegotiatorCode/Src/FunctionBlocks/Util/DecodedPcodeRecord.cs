/*
 * Decodes one binary pcode record into a table for display. Each AddField overload reads one value
 * from the shared reader and appends one row across five parallel columns: hex offset, field name,
 * formatted value, raw hex bytes and a sub-record slot. AddSubRecord and AddSeparator append to
 * all five columns as well, so index i in FieldOffsets, FieldNames, FormattedValues, HexBytes and
 * SubRecords always describes the same row. Callers normally call DecodeRecordHeader first and
 * then AddField in the exact order the fields occur in the stream, because each read advances the
 * reader. PeekField reads ahead without adding a row and then restores the reader position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using System.Net;
using QuataTro.Automation;
using QuataTro.InternalInterfaces;

namespace QuataTro.Util
{
    /// <summary>
    /// Holds the decoded rows of one record. A nested record is stored as its own row in
    /// m_SubRecords, with empty text columns, so a viewer can recurse into it.
    /// </summary>
    public class DecodedBinaryPcodeRecord : IDecodedBinaryPcodeRecord, IDecodedBinaryPcode
    {
        /// <summary>
        /// Set only by the constructor and exposed read-only through RecordName.
        /// </summary>
        String m_RecordName;
        /// <summary>
        /// Source of every read and every offset. It can be swapped through the Reader setter,
        /// after which offsets follow the new reader's Position.
        /// </summary>
        IBinaryPcodeReader m_Reader;
        /// <summary>
        /// This collection, the next three and m_SubRecords are parallel columns; every mutating
        /// method appends the same number of entries to each. The null initialisers are replaced in
        /// the constructor.
        /// </summary>
        StringCollection m_Offsets = null;
        StringCollection m_FieldNames = null;
        StringCollection m_HexBytes = null;
        StringCollection m_FormattedValues = null;
        List<IDecodedBinaryPcodeRecord> m_SubRecords=null;
        /// <summary>
        /// Stays 0 until DecodeRecordHeader reads the header.
        /// </summary>
        uint m_MajorRevision;
        uint m_MinorRevision;

        /// <summary>
        /// All columns start empty rather than null, so FieldCount is 0 and the getters return
        /// usable collections before any field is added.
        /// </summary>
        public DecodedBinaryPcodeRecord(IBinaryPcodeReader reader, string recordName)
        {
            m_RecordName = recordName;
            m_Reader = reader;
            m_Offsets = new StringCollection();
            m_HexBytes = new StringCollection();
            m_FieldNames = new StringCollection();
            m_FormattedValues = new StringCollection();
            m_SubRecords = new List<IDecodedBinaryPcodeRecord>();
        }

        /// <summary>
        /// Reads the header fields in a fixed order: record number (uint), record type, major
        /// revision (ushort), minor revision (ushort). When bSuppressRecordNumbers is set, the
        /// number is still consumed so the reader ends past the header, but no row is added, giving
        /// three header rows instead of four.
        /// </summary>
        public PcodeRecordType DecodeRecordHeader()
        {
            PcodeRecordType recordType = PcodeRecordType.VI;
            if (DecodedBinaryPcodeRecordOptions.bSuppressRecordNumbers)
            {
                m_Reader.ReadUInt32(); // discard the record number...dont show it
            }
            else
            {
                // show the record number
                AddField("Record Number", typeof(uint));
            }
            // For an enum type, AddField returns the value boxed as that enum from its default
            // branch, so this cast unboxes directly.
            recordType = (PcodeRecordType)AddField("Record Type", typeof(PcodeRecordType));
            // The cast must be ushort because AddField boxes a UInt16 for typeof(ushort); unboxing
            // that object straight to uint would throw InvalidCastException. The value widens to
            // uint on assignment.
            m_MajorRevision = (ushort)AddField("Record Major Revision", typeof(ushort));
            m_MinorRevision = (ushort)AddField("Record Minor Revision", typeof(ushort));
            return recordType;
        }

        /// <summary>
        /// Write-only, so the same record can carry on decoding from another reader; rows already
        /// added keep their old offsets.
        /// </summary>
        public IBinaryPcodeReader Reader
        {
            set
            {
                m_Reader = value;
            }
        }

        /// <summary>
        /// A sub-record takes one row whose four text columns are empty strings. A viewer tells it
        /// apart from a field row by its non-null SubRecords entry.
        /// </summary>
        public void AddSubRecord(IDecodedBinaryPcodeRecord subRecord)
        {
            m_SubRecords.Add(subRecord);
            m_Offsets.Add("");
            m_FieldNames.Add("");
            m_FormattedValues.Add("");
            m_HexBytes.Add("");
        }
        /// <summary>
        /// An empty format gives the default general numeric formatting in the numeric cases below.
        /// </summary>
        public object AddField(string fieldName, Type dataType)
        {
            return AddField( fieldName,dataType,"");
        }

        /// <summary>
        /// Dispatches on the type's full name, reads one value, formats it and returns it boxed as
        /// its own type. Enums come back as the enum type, and IPAddress comes back as the raw
        /// uint. The format string is used only by the numeric cases; Boolean, String, TimeType,
        /// IPAddress and enums ignore it. A type that is neither listed nor an enum ends in
        /// GEFatalException.
        /// </summary>
        public object AddField(string fieldName, Type dataType, string format)
        {
            object retVal=null;
            // The offset is taken before the read and written as eight hex digits; for example,
            // position 26 becomes "0000001A".
            m_Offsets.Add(m_Reader.Position.ToString("X8"));
            m_FieldNames.Add(fieldName);
            // Get the data value as a string and add it to the format field
            // Get the hex data and add it to the hex data field
            string formatstring;
            long endPosition;
            // Kept so that the raw bytes of this field can be re-read after the typed read below.
            long startPosition = m_Reader.Position;

            switch (dataType.FullName)
            {
                case "System.Boolean":
                    {
                        bool val = m_Reader.ReadBoolean();
                        formatstring = val.ToString();
                        m_FormattedValues.Add(formatstring);
                        retVal = val;
                        break;
                    }
                case "System.Byte":
                    {
                        byte val = m_Reader.ReadByte();
                        formatstring = val.ToString(format);
                        m_FormattedValues.Add(formatstring);
                        retVal = val;
                        break;
                    }
                case "System.UInt16":
                    {
                        UInt16 val = m_Reader.ReadUInt16();
                        formatstring = val.ToString(format);
                        m_FormattedValues.Add(formatstring);
                        retVal = val;
                        break;
                    }
                case "System.Int16":
                    {
                        Int16 val = m_Reader.ReadInt16();
                        formatstring = val.ToString(format);
                        m_FormattedValues.Add(formatstring);
                        retVal = val;
                        break;

                    }
                case "System.Int32":
                    {
                        int val = m_Reader.ReadInt32();
                        m_FormattedValues.Add(val.ToString(format));
                        retVal = val;
                        break;
                    }
                case "System.UInt32":
                    {
                        UInt32 val = m_Reader.ReadUInt32();
                        m_FormattedValues.Add(val.ToString(format));
                        retVal = val;
                        break;
                    }
                case "System.String":
                    {
                        String val = m_Reader.ReadString();
                        m_FormattedValues.Add(val);
                        retVal = val;
                        break;
                    }
                case "System.Single":
                    {
                        float val = m_Reader.ReadSingle();
                        m_FormattedValues.Add(val.ToString(format));
                        retVal = val;
                        break;
                    }
                case "System.Double":
                    {
                        double val = m_Reader.ReadDouble();
                        m_FormattedValues.Add(val.ToString(format));
                        retVal = val;
                        break;
                    }
                // Shows the value's own text followed by its seconds in decimal and in hex; for
                // example, Seconds 255 appends " (255/000000FF)".
                case "QuataTro.Automation.TimeType":
                    {
                       TimeType val = (TimeType)m_Reader.ReadTimeType();
                       m_FormattedValues.Add(val.ToString() + " (" + val.Seconds + "/" + 
                          val.Seconds.ToString("X8") + ")");
                        retVal = val;
                        break;
                    }
                case "System.Net.IPAddress":
                    {
                        // The four bytes are read as a uint and passed to IPAddress only to build
                        // the dotted display text. The caller gets the uint back, not an
                        // IPAddress, so it must cast to uint.
                        uint ipAddr = m_Reader.ReadUInt32();

                        IPAddress addr = new IPAddress(ipAddr);
                        m_FormattedValues.Add(addr.ToString());
                        retVal = ipAddr;
                        break;
                    }
                default:
                    {
                        // An enum is read with the width of its underlying type (8, 16 or 32 bits,
                        // signed or unsigned) and converted by Enum.ToObject. A number with no
                        // named member still becomes an enum value whose text is the number
                        // itself.
                        if (dataType.IsEnum)
                        {
                            Type EnumUnderlyingType = Enum.GetUnderlyingType(dataType);
                            Enum val = null;
                            switch (EnumUnderlyingType.FullName)
                            {
                                case "System.UInt16":
                                    {
                                        ushort fundamentalVal = m_Reader.ReadUInt16();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                                case "System.Int16":
                                    {
                                        short fundamentalVal = m_Reader.ReadInt16();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                                case "System.Int32":
                                    {
                                        Int32 fundamentalVal = m_Reader.ReadInt32();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                                case "System.UInt32":
                                    {
                                        UInt32 fundamentalVal = m_Reader.ReadUInt32();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                                case "System.Byte":
                                    {
                                        byte fundamentalVal = m_Reader.ReadByte();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                                case "System.SByte":
                                    {
                                        SByte fundamentalVal = m_Reader.ReadSByte();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                            }
                            m_FormattedValues.Add(val.ToString());
                            retVal = val;
                        }
                        else
                        {
                            throw new GEFatalException("Unsupported datatype: " + dataType.ToString());
                        }
                        break;
                    } 
            }
            // Seeks back to the start and re-reads the same span as raw bytes, so the hex column
            // shows exactly what was consumed, including variable-length strings. Re-reading
            // numBytes brings the reader back to endPosition for the next field. Example: a UInt32
            // at 0x10 gives endPosition 0x14, numBytes 4 and four "XX " groups.
            endPosition = m_Reader.Position;
            m_Reader.Position = startPosition;
            int numBytes = (int) (endPosition - m_Reader.Position );
            Byte[] bytes;

            // The capacity allows three characters per byte: two hex digits and a space.
            System.Text.StringBuilder hex = new System.Text.StringBuilder(3 * numBytes);
            bytes = m_Reader.ReadBytes(numBytes);
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    hex.Append(bytes[i].ToString("X2"));
                    hex.Append(" ");
                }
            }
            m_HexBytes.Add(hex.ToString());
            // A null entry keeps SubRecords in step with the text columns for a plain field row.
            m_SubRecords.Add(null);
            return retVal;

        }

        /// <summary>
        /// The typed out overloads give the caller a typed value without unboxing. Each one adds
        /// exactly one row, just as the generic AddField does.
        /// </summary>
        public void AddField(string fieldName, out Int16 value)
        {
            AddField(fieldName, out value, "");
        }

        /// <summary>
        /// Unlike the generic AddField, the hex text is rebuilt from BitConverter.GetBytes on the
        /// decoded value, so it uses host byte order instead of re-reading the stream. On a
        /// little-endian host, -2 gives "FE FF ".
        /// </summary>
        public void AddField(string fieldName, out Int16 value, string format)
        {
         // get the offset 
            m_Offsets.Add(m_Reader.Position.ToString("X8"));
            // Get the field's name and add it to the list
            m_FieldNames.Add(fieldName);
            // Get the data value as a string and add it to the format field
            string formatstring;
            Byte[] rawBytes=null;
            // Get the hex data and add it to the hex data field
            StringBuilder hex = new StringBuilder(32);

            Int16 datavalue  = m_Reader.ReadInt16();
            formatstring = datavalue.ToString(format);
            m_FormattedValues.Add(formatstring);
            rawBytes = BitConverter.GetBytes(datavalue);
            if (rawBytes != null)
            {
                for (int i = 0; i < rawBytes.Length; i++)
                {
                    hex.Append(rawBytes[i].ToString("X2"));
                    hex.Append(" ");
                }
            }
            m_HexBytes.Add(hex.ToString());
            m_SubRecords.Add(null);
            value = datavalue;
        }

        /// <summary>
        /// Same as the Int16 pair, for unsigned 16-bit values.
        /// </summary>
        public void AddField(string fieldName, out UInt16 value)
        {
              AddField(fieldName, out value, "");
        }

        /// <summary>
        /// Hex comes from BitConverter on the decoded value; on a little-endian host, 0x1234 gives
        /// "34 12 ".
        /// </summary>
        public void AddField(string fieldName, out UInt16 value, string format)
        {
            // get the offset 
            m_Offsets.Add(m_Reader.Position.ToString("X8"));
            // Get the field's name and add it to the list
            m_FieldNames.Add(fieldName);
            // Get the data value as a string and add it to the format field
            string formatstring;
            Byte[] rawBytes = null;
            // Get the hex data and add it to the hex data field
            StringBuilder hex = new StringBuilder(32);

            UInt16 datavalue = m_Reader.ReadUInt16();
            formatstring = datavalue.ToString(format);
            m_FormattedValues.Add(formatstring);
            rawBytes = BitConverter.GetBytes(datavalue);
            if (rawBytes != null)
            {
                for (int i = 0; i < rawBytes.Length; i++)
                {
                    hex.Append(rawBytes[i].ToString("X2"));
                    hex.Append(" ");
                }
            }
            m_HexBytes.Add(hex.ToString());
            m_SubRecords.Add(null);
             value = datavalue;
        }

        public void AddField(string fieldName, out byte value)
        {
            AddField(fieldName, out value, "");
        }

        /// <summary>
        /// The hex column gets a single two-digit value with no trailing space, unlike the other
        /// rows; for example, 10 gives "0A".
        /// </summary>
        public void AddField(string fieldName, out byte value, string format)
        {
            // get the offset 
            m_Offsets.Add(m_Reader.Position.ToString("X8"));
            // Get the field's name and add it to the list
            m_FieldNames.Add(fieldName);
            // Get the data value as a string and add it to the format field
            string formatstring;
            // Get the hex data and add it to the hex data field

            byte datavalue = m_Reader.ReadByte();
            formatstring = datavalue.ToString(format);
            m_FormattedValues.Add(formatstring);

            m_HexBytes.Add(datavalue.ToString("X2"));
            m_SubRecords.Add(null);
            value = datavalue;
        }

        public void AddField(string fieldName, out Int32 value)
        {
            AddField(fieldName, out value, "");
        }

        /// <summary>
        /// Hex comes from BitConverter on the decoded value; on a little-endian host, 1 gives "01
        /// 00 00 00 ".
        /// </summary>
        public void AddField(string fieldName, out Int32 value, string format)
        {
            // get the offset 
            m_Offsets.Add(m_Reader.Position.ToString("X8"));
            // Get the field's name and add it to the list
            m_FieldNames.Add(fieldName);
            // Get the data value as a string and add it to the format field
            string formatstring;
            Byte[] rawBytes=null;
            // Get the hex data and add it to the hex data field
            StringBuilder hex = new StringBuilder(32);

            Int32 datavalue  = m_Reader.ReadInt32();
            formatstring = datavalue.ToString(format);
            m_FormattedValues.Add(formatstring);
            rawBytes = BitConverter.GetBytes(datavalue);
            if (rawBytes != null)
            {
                for (int i = 0; i < rawBytes.Length; i++)
                {
                    hex.Append(rawBytes[i].ToString("X2"));
                    hex.Append(" ");
                }
            }
            m_HexBytes.Add(hex.ToString());
            m_SubRecords.Add(null);
            value = datavalue;
        }

        public void AddField(string fieldName, out UInt32 value)
        {
            AddField(fieldName, out value, "");
        }

        /// <summary>
        /// Same as the Int32 overload but unsigned; 0xFFFFFFFF gives "FF FF FF FF ".
        /// </summary>
        public void AddField(string fieldName, out UInt32 value, string format)
        {
            // get the offset 
            m_Offsets.Add(m_Reader.Position.ToString("X8"));
            // Get the field's name and add it to the list
            m_FieldNames.Add(fieldName);
            // Get the data value as a string and add it to the format field
            string formatstring;
            Byte[] rawBytes = null;
            // Get the hex data and add it to the hex data field
            StringBuilder hex = new StringBuilder(32);

            UInt32 datavalue = m_Reader.ReadUInt32();
            formatstring = datavalue.ToString(format);
            m_FormattedValues.Add(formatstring);
            rawBytes = BitConverter.GetBytes(datavalue);
            if (rawBytes != null)
            {
                for (int i = 0; i < rawBytes.Length; i++)
                {
                    hex.Append(rawBytes[i].ToString("X2"));
                    hex.Append(" ");
                }
            }
            m_HexBytes.Add(hex.ToString());
            m_SubRecords.Add(null);
            value = datavalue;

        }

        public void AddField(string fieldName, out Single value)
        {
            AddField(fieldName, out value, "");
        }

        /// <summary>
        /// Hex shows the IEEE single bytes of the decoded value; on a little-endian host, 1.0f
        /// gives "00 00 80 3F ".
        /// </summary>
        public void AddField(string fieldName, out Single value, string format)
        {
            // get the offset 
            m_Offsets.Add(m_Reader.Position.ToString("X8"));
            // Get the field's name and add it to the list
            m_FieldNames.Add(fieldName);
            // Get the data value as a string and add it to the format field
            string formatstring;
            Byte[] rawBytes = null; 
            // Get the hex data and add it to the hex data field
            StringBuilder hex = new StringBuilder(32);

            Single datavalue = m_Reader.ReadSingle();
            formatstring = datavalue.ToString(format);
            m_FormattedValues.Add(formatstring);
            rawBytes = BitConverter.GetBytes(datavalue);
            if (rawBytes != null)
            {
                for (int i = 0; i < rawBytes.Length; i++)
                {
                    hex.Append(rawBytes[i].ToString("X2"));
                    hex.Append(" ");
                }
            }
            m_HexBytes.Add(hex.ToString());
            m_SubRecords.Add(null);
            value = datavalue;

        }

        public void AddField(string fieldName, out Double value)
        {
            AddField(fieldName, out value, "");
        }

        /// <summary>
        /// Hex shows the eight IEEE double bytes of the decoded value in host byte order.
        /// </summary>
        public void AddField(string fieldName, out Double value, string format)
        {
            // get the offset 
            m_Offsets.Add(m_Reader.Position.ToString("X8"));
            // Get the field's name and add it to the list
            m_FieldNames.Add(fieldName);
            // Get the data value as a string and add it to the format field
            string formatstring;
            Byte[] rawBytes = null;
            // Get the hex data and add it to the hex data field
            StringBuilder hex = new StringBuilder(32);

            Double datavalue = m_Reader.ReadDouble();
            formatstring = datavalue.ToString(format);
            m_FormattedValues.Add(formatstring);
            rawBytes = BitConverter.GetBytes(datavalue);
            if (rawBytes != null)
            {
                for (int i = 0; i < rawBytes.Length; i++)
                {
                    hex.Append(rawBytes[i].ToString("X2"));
                    hex.Append(" ");
                }
            }
            m_HexBytes.Add(hex.ToString());
            m_SubRecords.Add(null);
            value = datavalue;

        }

        /// <summary>
        /// There is no format overload here. Because a string's encoded length depends on the
        /// stream content, the hex column is recaptured by seeking back and re-reading the span
        /// that ReadString consumed.
        /// </summary>
        public void AddField(string fieldName, out String value)
        {
            // get the offset 
            m_Offsets.Add(m_Reader.Position.ToString("X8"));
            // Get the field's name and add it to the list
            m_FieldNames.Add(fieldName);
            // Get the data value as a string and add it to the format field
            // Get the hex data and add it to the hex data field
            StringBuilder hex = new StringBuilder(32);

            long startPosition = m_Reader.Position;
            String datavalue = m_Reader.ReadString();
            m_FormattedValues.Add(datavalue);
            long endPosition = m_Reader.Position;
            m_Reader.Position = startPosition;
            byte[] rawBytes = m_Reader.ReadBytes((int)(endPosition - startPosition));
            for (int i = 0; i < rawBytes.Length; i++)
            {
                hex.Append(rawBytes[i].ToString("X2"));
                hex.Append(" ");
            }
            m_HexBytes.Add(hex.ToString());
            m_SubRecords.Add(null);
            value = datavalue;
        }

        /// <summary>
        /// BitConverter.GetBytes(bool) yields one byte, 01 or 00, so the hex column shows the
        /// normalised value rather than the stream byte.
        /// </summary>
        public void AddField(string fieldName, out Boolean value)
        {
            // get the offset 
            m_Offsets.Add(m_Reader.Position.ToString("X8"));
            // Get the field's name and add it to the list
            m_FieldNames.Add(fieldName);
            // Get the data value as a string and add it to the format field
            // Get the hex data and add it to the hex data field
            StringBuilder hex = new StringBuilder(32);
            byte[] rawBytes = null;
            String formatstring;


            Boolean datavalue = m_Reader.ReadBoolean();
            formatstring = datavalue.ToString();
            m_FormattedValues.Add(formatstring);
            rawBytes = BitConverter.GetBytes(datavalue);
            if (rawBytes != null)
            {
                for (int i = 0; i < rawBytes.Length; i++)
                {
                    hex.Append(rawBytes[i].ToString("X2"));
                    hex.Append(" ");
                }
            }
            m_HexBytes.Add(hex.ToString());
            m_SubRecords.Add(null);
            value = datavalue;
        }

        /// <summary>
        /// Adds two rows: the first carries the text in the offset column, and the second carries a
        /// dashed rule. All other columns get empty strings and null sub-records to keep alignment,
        /// so FieldCount grows by two.
        /// </summary>
        public void AddSeparator(string text)
        {
            m_Offsets.Add(text);
            m_Offsets.Add("---------------------------------------------------------------------------------");

            m_HexBytes.Add("");
            m_HexBytes.Add("");

            m_FieldNames.Add("");
            m_FieldNames.Add("");

            m_FormattedValues.Add("");
            m_FormattedValues.Add("");

            m_SubRecords.Add(null);
            m_SubRecords.Add(null);
        }

        /// <summary>
        /// Reads the same types as the generic AddField but adds no row, then restores the reader
        /// position. It differs in two ways: an unsupported non-enum type returns null instead of
        /// throwing, and IPAddress returns the raw uint.
        /// </summary>
        public Object PeekField(Type dataType)
        {
            Object retval= null;
            // Captured so that the read below can be undone, letting a caller inspect a value
            // (such as a type tag) before choosing which fields to add.
            long startingPos = m_Reader.Position;

            switch (dataType.FullName)
            {
                case "System.Boolean":
                    {
                        bool val = m_Reader.ReadBoolean();
                        retval = val;
                        break;
                    }
                case "System.Byte":
                    {
                        Byte val = m_Reader.ReadByte();
                        retval = val;
                        break;
                    }
                case "System.UInt16":
                    {
                        UInt16 val = m_Reader.ReadUInt16();
                        retval = val;
                        break;
                    }
                case "System.Int16":
                    {
                        Int16 val = m_Reader.ReadInt16();
                        retval = val;
                        break;

                    }
                case "System.Int32":
                    {
                        int val = m_Reader.ReadInt32();
                        retval = val;
                        break;
                    }
                case "System.UInt32":
                    {
                        UInt32 val = m_Reader.ReadUInt32();
                        retval = val;
                        break;
                    }
                case "System.String":
                    {
                        String val = m_Reader.ReadString();
                        retval = val;
                        break;
                    }
                case "System.Single":
                    {
                        Single val = m_Reader.ReadSingle();
                        retval = val;
                        break;
                    }
                case "System.Double":
                    {
                     Double val = m_Reader.ReadDouble();
                        retval = val;
                        break;
                    }
                case "QuataTro.Automation.TimeType":
                    {
                        TimeType val = (TimeType)m_Reader.ReadTimeType();
                        retval = val;
                        break;
                    }
                case "System.Net.IPAddress":
                    {
                        uint ipAddr = m_Reader.ReadUInt32();

                        retval = ipAddr;
                        break;
                    }
                default:
                    {
                        if (dataType.IsEnum)
                        {
                            Type EnumUnderlyingType = Enum.GetUnderlyingType(dataType);

                            Enum val = null;
                            switch (EnumUnderlyingType.FullName)
                            {
                                case "System.UInt16":
                                    {
                                        ushort fundamentalVal = m_Reader.ReadUInt16();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                                case "System.Int16":
                                    {
                                        short fundamentalVal = m_Reader.ReadInt16();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                                case "System.Int32":
                                    {
                                        Int32 fundamentalVal = m_Reader.ReadInt32();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                                case "System.UInt32":
                                    {
                                        UInt32 fundamentalVal = m_Reader.ReadUInt32();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                                case "System.Byte":
                                    {
                                        byte fundamentalVal = m_Reader.ReadByte();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                                case "System.SByte":
                                    {
                                        SByte fundamentalVal = m_Reader.ReadSByte();
                                        val = (Enum)Enum.ToObject(dataType, fundamentalVal);
                                        break;
                                    }
                            }
                            retval = val;
                        }
                        break;
                    }
            }
            // always reset the stream back to where it was 
            m_Reader.Position = startingPos;
            return retval;
        }

        /// <summary>
        /// Counts rows, which include header, separator and sub-record rows, not only data fields.
        /// </summary>
        public int FieldCount
        {
            get { return m_FieldNames.Count; }
        }

        /// <summary>
        /// Returns the live internal collection, so any change a caller makes alters this record's
        /// rows.
        /// </summary>
        public StringCollection FormattedValues
        {
            get { return m_FormattedValues; }
        }

        public StringCollection HexBytes
        {
             get { return m_HexBytes; }
        }

        public StringCollection FieldNames
        {
            get
            {
                return m_FieldNames;
            }
        }

        public StringCollection FieldOffsets
        {
            get
            {
                return m_Offsets;
            }
        }

        public string RecordName
        {
            get { return m_RecordName; }
        }

        /// <summary>
        /// Holds null for every row except those added by AddSubRecord.
        /// </summary>
        public List<IDecodedBinaryPcodeRecord> SubRecords
        {
            get { return m_SubRecords; }
        }

        /// <summary>
        /// Both revisions read 0 unless DecodeRecordHeader has run.
        /// </summary>
        public uint MajorRevision
        {
            get { return m_MajorRevision; }
        }

        public uint MinorRevision
        {
            get { return m_MinorRevision; }
        }

        /// <summary>
        /// Spare1 and Spare2 ignore their argument and return null.
        /// </summary>
        public object Spare1(Object parm)
        {
            return null;
        }

        public object Spare2(Object parm)
        {
            return null;
        }



    }
}
