/*
 * A thin wrapper over SerialPort. Open builds a port from a COMM_PORT_CONFIGURATION with a 2000 ms
 * read timeout and a 1000 ms write timeout, opens it and empties both buffers. Close drops the
 * reference before closing, and IsOpened treats a missing port as closed. SendBlock, ReceiveByte
 * and Purge use the wrapped port directly, so they need a successful Open first.
 */
using System.IO.Ports;
using System.Windows.Forms;

namespace VelviTra {
    public class PELDEVEXCommPort {

        /// <summary>
        /// 受信タイムアウト[msec]
        /// </summary>
        private const int READ_TIMEOUT = 2000;

        /// <summary>
        /// 送信タイムアウト[msec]
        /// </summary>
        private const int WRITE_TIMEOUT = 1000;

        private SerialPort m_port = null;

        public class COMM_PORT_CONFIGURATION {
            public string PortName = "";
            public int BaudRate;
            public Parity Parity;
            public int DataBits;
            public StopBits StopBits;
        };

        public bool Open(COMM_PORT_CONFIGURATION cfg) {
            try {
                // Reopening closes the previous port first, so one wrapper holds at most one open
                // port.
                if (m_port != null) {
                    Close();
                }
                m_port = new SerialPort(
                    cfg.PortName,
                    cfg.BaudRate,
                    cfg.Parity,
                    cfg.DataBits,
                    cfg.StopBits
                );
                m_port.ReadTimeout = READ_TIMEOUT;
                m_port.WriteTimeout = WRITE_TIMEOUT;
                // If opening throws, the exception reaches the caller and m_port keeps the
                // unopened port, which IsOpened reports as closed.
                m_port.Open();

                Purge();
            }
            catch {
                throw;
            }
            return true;
        }

        public void Close() {
            try {
                if (IsOpened() == false) return;
                // The field is cleared before closing, so the wrapper reports closed even if
                // port.Close throws, and the empty catch swallows that exception.
                SerialPort port = m_port;
                m_port = null;
                port.Close();
            }
            catch {
            }
        }

        public bool IsOpened() {
            try {
                if (m_port == null) return false;
                return m_port.IsOpen;
            }
            catch {
                return false;
            }
        }

        public void SendBlock(byte[] data)
        {
            m_port.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Blocks until a byte arrives, and SerialPort throws TimeoutException after READ_TIMEOUT.
        /// </summary>
        public int ReceiveByte()
        {
            return m_port.ReadByte();
        }

        public void Purge()
        {
            m_port.DiscardInBuffer();
            m_port.DiscardOutBuffer();
        }
    }
}
