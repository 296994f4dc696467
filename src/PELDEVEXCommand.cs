/*
 * Carries out one request and reply with the device over PELDEVEXCommPort. SendCommand purges the
 * port and sends an ASCII header "command:param\r", with a three-digit hex length appended when a
 * data block follows, then sends the data. It then reads a status of up to four hex characters. A
 * status from 1 to 512 is the length of a data block that is read next and kept for
 * GetReceiveData. The status itself is returned, and the caller uses IsStatusError to decide
 * whether it failed.
 */
using System.IO;
using System.Globalization;
using System.Text;

namespace VelviTra {
    public class PELDEVEXCommand {

        /// <summary>
        /// 転送データ送受信時のデータ最大長(512byte固定)
        /// </summary>
        private const int MAX_DATA_LENGTH = 512;

        /// <summary>
        /// ステータス文字列長
        /// </summary>
        private const int  STATUS_LENGTH    = 4;

        private PELDEVEXCommPort m_port;

        /// <summary>
        /// ステータス(16進文字列)
        /// </summary>
        private string m_status;

        /// <summary>
        /// 機器からのデータ
        /// </summary>
        private byte[] m_data;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="port"></param>
        public PELDEVEXCommand(PELDEVEXCommPort port)
        {
            m_port = port;
        }

        public int SendCommand(string command, string param, byte[] data = null)
        {
            // 送受信バッファをクリアする
            Flash();

            // Cleared first so that a reply without data leaves GetReceiveData null instead of the
            // previous reply's bytes.
            m_data = null;

            // コマンドを送信する
            string head = MakeCommand(command, param, data);
            m_port.SendBlock(Encoding.ASCII.GetBytes(head));

            if (data != null) {
                // データを送信する
                m_port.SendBlock(data);
            }

            return ReceiveSession();
        }

        public string GetStatus()
        {
            return m_status;
        }

        public byte[] GetReceiveData()
        {
            return m_data;
        }

        public bool IsStatusError(int status)
        {
            return (status < 0) || (status > MAX_DATA_LENGTH);
        }


        protected void Flash()
        {
            m_port.Purge();
        }

        protected string MakeCommand(string command, string param, byte[] data)
        {
            // For example, command "f", param "x" and 300 data bytes give the header "f:x12C\r".
            if (data == null)
                return string.Format("{0}:{1}\r", command, param);
            else
                return string.Format("{0}:{1}{2:X3}\r", command, param, data.Length);
        }

        protected int ReceiveSession()
        {
            m_status = ReceiveStatus();

            // Parses the status as hex, so "0004" gives 4 and four data bytes follow. An empty or
            // non-hex status makes int.Parse throw, and at most four hex digits keep the value
            // between 0 and 65535.
            int length = int.Parse(
                        m_status,
                        NumberStyles.AllowHexSpecifier);

            // ステータスが正常，受信データが有る場合
            if ((length > 0) && (length <= MAX_DATA_LENGTH)) {
                // データを受信する
                m_data = ReceiveData(length);
            }

            return length;
        }

        protected string ReceiveStatus()
        {
            StringBuilder builder = new StringBuilder();
            // Reads until four characters or an earlier carriage return, which is not kept. After
            // a four-character status, a following \r, if any, stays in the input until the next
            // Purge.
            for (int index=0; index<STATUS_LENGTH; index++) {
                int data = m_port.ReceiveByte();
                if (data == '\r')
                    break;
                builder.Append((char)data);
            }
            return builder.ToString();
        }

        protected byte[] ReceiveData(int length)
        {
            BinaryWriter writer = new BinaryWriter(
                    new MemoryStream(length));
            for (int index=0; index<length; index++) {
                writer.Write((byte)m_port.ReceiveByte());
            }
            return ((MemoryStream)writer.BaseStream).ToArray();
        }
    }
}
