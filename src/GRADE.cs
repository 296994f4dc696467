/*
 * Two grade levels, BASIC explicitly zero and ADVANCED following it.
 */
namespace VelviTra
{
    public enum GRADE
    {
        BASIC = 0x00,
        ADVANCED
    }
}
