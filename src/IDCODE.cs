/*
 * Holds two constant identifier strings, each 32 hexadecimal characters long.
 */
namespace VelviTra
{
    public static class IDCODE
    {
        public const string DT_MC04X = @"454D4330345800000000000000000000";
        public const string DT_MC04A = @"454D4330344100000000000000000000";
    }
}
