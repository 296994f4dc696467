/*
 * Runs the configuration exchange with the device through a PELDEVEXCommand: Set writes a
 * ConfigurationData to the device and Get reads one back. Both run their steps on a worker thread
 * through Task.Run and return null on success, or a message prefixed with the failed step's
 * resource text. Each step calls abortCheck, sends command "f" with one parameter and reports
 * progress through IProgress. A failed step ends the run, except the optional file-limit step,
 * whose failure only marks AvailableConfiguration_1 false so that later runs skip it.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace VelviTra
{
    public class ConfigurationSession
    {
        private PELDEVEXCommPort m_port;
        private PELDEVEXCommand m_cmdSession;
        private IProgress m_form;
        private bool m_active;

        /// <summary>
        /// Starts true and turns false the first time the file-limit step fails, for the rest of
        /// this session object's life.
        /// </summary>
        public bool AvailableConfiguration_1 { get; private set; } = true;
        public bool AvailableConfiguration_30 { get; private set; } = true;

        public ConfigurationSession(PELDEVEXCommPort port, IProgress form)
        {
            m_port = port;
            m_cmdSession = new PELDEVEXCommand(m_port);
            m_form = form;
        }


        /// <summary>
        /// Sets m_active before the worker starts so that abortCheck lets each step run.
        /// </summary>
        public async Task<string> Set(ConfigurationData data)
        {
            m_active = true;

            string status = null;
            // The worker writes its result into a local that is returned after the await, and
            // progress calls made on the worker thread go to m_form as they are.
            await Task.Run(() => { status = SetThread(data); });
            return status;
        }

        /// <summary>
        /// Steps run in a fixed order: start, identification code, s0 with the main word, optional
        /// s1 with the file limit, write, and end. The outer catch only sees exceptions the inner
        /// catches miss.
        /// </summary>
        protected string SetThread(ConfigurationData data)
        {
            try {
                // START
                try {
                    abortCheck();
                    sendCommand("f", "start");
                    showProgress(20);
                }
                catch (Exception ex) {
                    return (Properties.Resources.Starting_1 + " : " + ex.Message);
                }

                // 識別コード設定
                try {
                    abortCheck();
                    string code = "code";
                    code += data.IdCode;
                    sendCommand("f", code);
                    showProgress(40);
                }
                catch (Exception ex) {
                    return (Properties.Resources.Starting_2 + " : " + ex.Message);
                }

                // Value設定
                try {
                    abortCheck();
                    // The main word is sent as four upper-case hex digits after "s0"; for example,
                    // the default 0x0412 goes out as "s00412".
                    sendCommand("f", string.Format("s0{0:X04}", data.Value));
                    showProgress(60);
                }
                catch (Exception ex) {
                    return (Properties.Resources.Value_0_Sending + " : " + ex.Message);
                }

                // The file limit is sent only when IdCode equals the string SetIdCode assigns for
                // GRADE.ADVANCED, and only while this step has not failed before in this session.
                if (data.IdCode == "454D4330344100000000000000000000" && AvailableConfiguration_1) {
                    try {
                        abortCheck();
                        sendCommand("f", string.Format("s1{0:X04}", data.LimitsFiles));
                        showProgress(70);
                    }
                    catch {
                        AvailableConfiguration_1 = false;
                    }
                }

                // 設定の確定
                try {
                    abortCheck();
                    sendCommand("f", "write");
                    showProgress(80);
                }
                catch (Exception ex) {
                    return (Properties.Resources.Writing + " : " + ex.Message);
                }

                // END
                try {
                    abortCheck();
                    sendCommand("f", "end");
                    showProgress(100);
                }
                catch (Exception ex) {
                    return (Properties.Resources.Ending + " : " + ex.Message);
                }
            }
            catch (Exception ex) {
                return ex.Message;
            }

            return null;
        }


        public async Task<string> Get(ConfigurationData data)
        {
            m_active = true;

            string status = null;
            await Task.Run(() => { status = GetThread(data); });
            return status;
        }

        /// <summary>
        /// Mirrors SetThread but reads: after start and code, "g0" returns hex text that replaces
        /// the whole main word, and for the advanced code "g1" fills LimitsFiles.
        /// </summary>
        protected string GetThread(ConfigurationData data)
        {
            try {
                // START
                try {
                    abortCheck();
                    sendCommand("f", "start");
                    showProgress(25);
                }
                catch (Exception ex) {
                    return (Properties.Resources.Starting_1 + " : " + ex.Message);
                }

                // 識別コード設定
                try {
                    abortCheck();
                    string code = "code";
                    code += data.IdCode;
                    sendCommand("f", code);
                    showProgress(50);
                }
                catch (Exception ex) {
                    return (Properties.Resources.Starting_2 + " : " + ex.Message);
                }

                // Valueの取り込み
                try {
                    abortCheck();
                    BinaryReader reader = new BinaryReader(
                            new MemoryStream(sendCommand("f", "g0")));
                    // ReadHexChars parses the whole reply; for example, "0412" sets the word to
                    // 0x0412. A null reply, which the device gives with a zero status, makes the
                    // MemoryStream constructor throw, and the catch reports it as a receive
                    // failure.
                    data.SetValue(reader.ReadHexChars());
                    showProgress(75);
                }
                catch (Exception ex) {
                    return (Properties.Resources.Value_0_Receiving + " : " + ex.Message);
                }

                if (data.IdCode == "454D4330344100000000000000000000" && AvailableConfiguration_1) {
                    try {
                        abortCheck();
                        BinaryReader reader = new BinaryReader(
                            new MemoryStream(sendCommand("f", "g1")));
                        data.LimitsFiles = reader.ReadHexChars();
                        showProgress(85);
                    }
                    catch {
                        AvailableConfiguration_1 = false;
                    }
                }

                // END
                try {
                    abortCheck();
                    sendCommand("f", "end");
                    showProgress(100);
                }
                catch (Exception ex) {
                    return (Properties.Resources.Ending + " : " + ex.Message);
                }
            }
            catch (Exception ex) {
                return ex.Message;
            }

            return null;
        }

        /// <summary>
        /// Turns a status outside 0 to 512 into an exception carrying the status as at least three
        /// hex digits (for example, 2560 becomes "A00"), so callers only need try/catch. On success
        /// it returns the reply bytes, which are null for a zero status.
        /// </summary>
        protected byte[] sendCommand(string command, string param, byte[] data = null)
        {
            int status = m_cmdSession.SendCommand(command, param, data);
            if (m_cmdSession.IsStatusError(status)) {
                throw new Exception(string.Format("{0}:{1:X03}", Properties.Resources.Logger_Error, status));
            }
            return m_cmdSession.GetReceiveData();
        }

        protected void showProgress(int value)
        {
            if (m_form != null) {
                m_form.ShowProgress(value);
            }
        }

        protected void abortCheck()
        {
            if (m_active == false) {
                throw new SessionAbortException();
            }
        }
    }


    /// <summary>
    /// Thrown by abortCheck when the session is not active, and the step catches it like any other
    /// failure.
    /// </summary>
    class SessionAbortException : Exception
    {
    }
}
