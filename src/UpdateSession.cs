/*
 * Runs an update over the port as a fixed sequence of "p" commands: start, the ID code, erase and
 * write for the image's block, the data area in chunks, close and end. Execute runs ExecuteThread
 * on a worker thread and returns null on success or a message naming the failed stage. Each stage
 * first calls abortCheck, so clearing m_active stops the sequence before its next command.
 * sendCommand turns an error status from m_cmdSession into an exception, which that stage's catch
 * turns into the message.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace VelviTra
{
    class UpdateSession
    {
        const int PUT_SIZE_MAX = 0x200;

        PELDEVEXCommPort m_port;
        PELDEVEXCommand m_cmdSession;
        IProgress m_form;
        bool m_active;

        public UpdateSession(PELDEVEXCommPort port, IProgress form)
        {
            m_port = port;
            m_cmdSession = new PELDEVEXCommand(m_port);
            m_form = form;
        }

        public async Task<string> Execute(UpdateData data)
        {
            m_active = true;
            string status = null;
            await Task.Run(() => { status = ExecuteThread(data); });
            return status;
        }

        protected string ExecuteThread(UpdateData data)
        {
            try {
                string buf;

                // p-start
                try {
                    abortCheck();
                    sendCommand("p", "start");
                    showProgress(2);
                } catch (Exception e) {
                    return Properties.Resources.Starting_1 + " : " + e.Message;
                }

                // IDコードの送信
                try {
                    abortCheck();
                    var idCode = data.GetIdCode();
                    // The ID code goes out as "code" followed by its 16 bytes as two-digit
                    // upper-case hex, 32 characters in all.
                    buf = "code";
                    for (var i = 0; i < UpdateData.IDCODE_LENGTH; i++)
                    {
                        buf += string.Format("{0:X2}", idCode[i]);
                    }

                    // P-コードの送信
                    sendCommand("p", buf);
                    showProgress(4);
                } catch (Exception e) {
                    return Properties.Resources.Starting_2 + " : " + e.Message;
                }
            
                //ブロック消去の指定
                try {
                    abortCheck();
                    // An offset inside the block table gives block 1, formatted as "erase01". An
                    // offset outside it gives -1, formatted with d2 as "-01".
                    buf = string.Format("erase{0:d2}", data.GetBlock());
                    sendCommand("p", buf);
                    showProgress(6);
                } catch (Exception e) {
                    return Properties.Resources.Erasing + " : " + e.Message;
                }

                //ブロック書き出しの指示
                try {
                    abortCheck();
                    sendCommand("p", string.Format("write{0:d2}", data.GetBlock()));
                    showProgress(8);
                } catch (Exception e) {
                    return Properties.Resources.Write_Staring + " : " + e.Message;
                }
            
                //データ領域の送信
                try
                {
                    // The whole 128 KiB data area is sent, 0xFF fill included, as 256 chunks of
                    // 0x200 bytes. Progress is reported before remain drops. It therefore runs
                    // from 10 on the first chunk (100 - 131072 * 90 / 131072) up to 100 on the
                    // last, since 512 * 90 / 131072 rounds down to 0.
                    var reader = new BinaryReader(new MemoryStream(data.Data));
                    var length = data.Data.Length;
                    for (var remain = length; remain > 0;)
                    {
                        abortCheck();
                        var send_length = remain > PUT_SIZE_MAX ? PUT_SIZE_MAX : remain;
                        sendCommand("p", "put", reader.ReadBytes(send_length));
                        showProgress(100 - (remain * 90 / length));
                        remain -= send_length;
                    }
                }
                catch (Exception e)
                {
                    return Properties.Resources.Writing + " : " + e.Message;
                }

                //p-close
                try {
                    abortCheck();
                    sendCommand("p", "close");
                    showProgress(99);
                } catch (Exception e) {
                    return Properties.Resources.Write_Ending + " : " + e.Message;
                }

                //p-end
                try {
                    abortCheck();
                    sendCommand("p", "end");
                    showProgress(100);
                } catch (Exception e) {
                    return Properties.Resources.Ending + " : " + e.Message;
                }
            } catch (Exception e) {
                return e.Message;
            }
            return null;
        }

        protected byte[] sendCommand(string command, string param, byte[] data = null)
        {
            var ans = m_cmdSession.SendCommand(command, param, data);
            if (m_cmdSession.IsStatusError(ans))
            {
                // The status value appears in hex, at least three digits wide, after the error
                // text.
                throw new Exception(string.Format("{0}:{1:X03}", Properties.Resources.Logger_Error, ans));
            }
            return m_cmdSession.GetReceiveData();
        }

        protected void showProgress(int value)
        {
            if (m_form != null)
            {
                m_form.ShowProgress(value);
            }
        }

        protected void abortCheck()
        {
            if (!m_active)
            {
                throw new SessionAbortException();
            }
        }
    }
}
