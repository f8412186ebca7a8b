using System.Security.Cryptography;

namespace QuataTro.Util
{
    internal class XmlCrypt
    {
        // placeholder values; the real key and vector are supplied separately.
        static internal readonly byte[] DefaultCryptKey = new byte[16];
        static internal readonly byte[] CryptInitVector = new byte[16];
        static internal readonly long KeyHashSourceSize = 1024;
    }
}
