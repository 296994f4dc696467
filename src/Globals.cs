/*
 * A process-wide holder for the selected grade, reached through the single static Global instance.
 */
namespace VelviTra
{
    class Globals
    {
        public static Globals Global = new Globals();

        public GRADE Grade;
    }
}
