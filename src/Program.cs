/*
 * The entry point sets the thread culture and the resource culture to English, so messages and
 * number formats follow it whatever the system settings are, then runs FormMain on an STA thread.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace VelviTra
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Thread.CurrentThread.CurrentCulture =
            Thread.CurrentThread.CurrentUICulture = 
                Properties.Resources.Culture = new CultureInfo("en");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
