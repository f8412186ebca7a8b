using System.IO;
using System.Text;

using QuataTro.Automation;
using QuataTro.InternalInterfaces;


namespace QuataTro.Util
{
    /// <summary>
    /// This class is responsible for receiving data interface 
    /// calls and writing to a pcode order for byte streaming.
    /// </summary>
    public class BinaryPcodeWriter : BinaryWriterEx, IBinaryPcodeWriter, IBinaryPcode
    {
        private const string m_MagicString = "ge2003_pcode";

        public BinaryPcodeWriter(Stream stream, IBuildContext buildContext)
            : base(stream, buildContext)
        {
        }

        /// <summary>
        /// Close and put the magic data into the temporay serial stream.
        /// Adds header information and write the stream to the final binarywriter stream.
        /// </summary>
        public override void Close()
        {
            MemoryStream memoryStream = BaseStream as MemoryStream;
            byte[] pcodeBytes = memoryStream.ToArray();
            MemoryStream tempStream = new MemoryStream((int)memoryStream.Position + 256);
            BinaryWriter pcodeFile = new BinaryWriter(tempStream, Encoding.UTF8);

            // Start Write out the gap interface pcode header information.
            byte[] magicBytes = m_Encoder.GetBytes(m_MagicString);
            pcodeFile.Write(magicBytes);
            pcodeFile.Write((byte)0);
            pcodeFile.Write((uint)1);
            pcodeFile.Write((uint)0);
            pcodeFile.Write((ushort)1);
            pcodeFile.Write((ushort)1);
            pcodeFile.Write((ushort)1);
            pcodeFile.Write(m_NumRecords + 1u);
            pcodeFile.Write(MajorRevision.Seconds);
            pcodeFile.Write(MinorRevision.Seconds);
            pcodeFile.Write((uint)0);
            // Add in the pcode info
            pcodeFile.Write(pcodeBytes);

            if (m_EndWithCrc16)
            {
                byte[] pcodeBytesWithManifest = tempStream.ToArray();
                pcodeFile.Write(CRC.CalcCrc16(pcodeBytesWithManifest));
            }
            else if (m_EndWithCrc32)
            {
                byte[] pcodeBytesWithManifest = tempStream.ToArray();
                pcodeFile.Write(CRC.CalcCrc32(pcodeBytesWithManifest));
            }
            pcodeFile.Flush();
            m_OutputStream.Write(tempStream.ToArray(), 0, (int)pcodeFile.BaseStream.Position);
            m_OutputStream.Close();
            pcodeFile.Close();
            base.Close();
        }
    }
}
