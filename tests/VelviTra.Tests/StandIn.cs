/*
 * Gives each test its own stub device. The constructor starts device.py with a fresh port path and
 * image path and waits for the port to appear. Open connects the shared CommPort at 9600 baud, 8
 * data bits, no parity and one stop bit. Dispose closes the port, stops the stub and deletes both
 * paths.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace VelviTra.Tests
{
    /// <summary>
    /// Runs stubs/device.py on a pseudo-terminal for one test, and opens the port to it the way
    /// FormMain does. The tests run with stubs/ptyioctl.so in LD_PRELOAD (see README).
    /// </summary>
    sealed class StandIn : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// A new GUID for each instance keeps the ports and image files of successive tests apart.
        /// </summary>
        public readonly string Port = Path.Combine(Path.GetTempPath(), "velvitra-" + Guid.NewGuid().ToString("N"));
        public readonly string Image;
        public readonly PELDEVEXCommPort CommPort = new PELDEVEXCommPort();

        public StandIn(string arguments = "")
        {
            Image = Port + ".bin";
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test binaries' directory until it finds a folder holding
            // stubs/device.py.
            while (!File.Exists(Path.Combine(root, "stubs", "device.py"))) {
                root = Path.GetDirectoryName(root);
            }
            process = Process.Start(new ProcessStartInfo("python3",
                string.Format("\"{0}\" \"{1}\" --image \"{2}\" {3}", Path.Combine(root, "stubs", "device.py"), Port, Image, arguments)) {
                UseShellExecute = false
            });
            // Waits up to 500 × 10 ms = 5 s for the stub to create the port path, then goes on
            // whether or not the path appeared.
            for (var i = 0; i < 500 && !File.Exists(Port); i++) {
                Thread.Sleep(10);
            }
        }

        public PELDEVEXCommPort Open()
        {
            CommPort.Open(new PELDEVEXCommPort.COMM_PORT_CONFIGURATION {
                PortName = Port, BaudRate = 9600, Parity = Parity.None, DataBits = 8, StopBits = StopBits.One
            });
            // Every call opens and returns the same CommPort, so a later Open reuses the port the
            // test closed.
            return CommPort;
        }

        public void Dispose()
        {
            // The port closes before the stub is killed, and the files are deleted only after the
            // process has exited.
            CommPort.Close();
            process.Kill();
            process.WaitForExit();
            File.Delete(Port);
            File.Delete(Image);
        }
    }
}
