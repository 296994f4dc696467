/*
 * Extension methods that read hex text from a BinaryReader and parse it to int; for example,
 * "0412" gives 1042.
 */
using System.IO;
using System.Globalization;

namespace VelviTra
{
    internal static class Static
    {
        public static int ReadHexChars(this BinaryReader reader, int n)
        {
            string s = new string(reader.ReadChars(n));
            return int.Parse(s, NumberStyles.AllowHexSpecifier);
        }

        public static int ReadHexChars(this BinaryReader reader)
        {
            // Uses the stream length as the character count, which matches single-byte hex text
            // read from the start of the stream.
            return ReadHexChars(reader, ((int)reader.BaseStream.Length));
        }

    }
}
