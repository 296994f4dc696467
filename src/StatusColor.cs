/*
 * Background colours for status display: light blue while executing, light green for success and
 * light pink for error.
 */
using System.Drawing;

namespace VelviTra
{
    public class StatusColor
    {
        public static Color Excecute { get { return Color.LightBlue; } }
        public static Color Success { get { return Color.LightGreen; } }
        public static Color Error { get { return Color.LightPink; } }
    }
}
