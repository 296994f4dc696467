/*
 * The main window owns the serial port object and its line settings, opens the port at start-up
 * and hands it to the configuration and update tabs. It implements IProgress so work on a worker
 * thread can drive its progress bar. Port name, line parameters, grade and selected tab are read
 * from application settings on load, updated in memory as they change, and saved on close.
 * UpdateControlState enables controls from two facts, whether the port is open and whether work is
 * running, and passes both facts on to the two user controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace VelviTra
{
    public class FormMain : Form, IProgress
    {
        private IContainer components = null;
        private Label label1;
        private ComboBox comboBoxPorts;
        private Button buttonSetup;
        private Button buttonExit;
        private CheckBox checkBoxConnect;
        private TextBox textBoxStatus;
        private ProgressBar progressBarProgress;
        private Label label5;
        private Label label2;
        private TabControl tabControl;
        private TabPage tabPageConfiguration;
        private UserControlConfiguration userControlConfiguration;
        private TabPage tabPageUpdate;
        private UserControlUpdate userControlUpdate;

        /// <summary>
        /// One port object lives for the form's lifetime, and each connect or disconnect reuses it.
        /// </summary>
        private PELDEVEXCommPort            m_port = new PELDEVEXCommPort();
        /// <summary>
        /// This object is shared by reference with FormCommSetup, so the dialog's OK writes
        /// straight into it.
        /// </summary>
        private PELDEVEXCommPort.COMM_PORT_CONFIGURATION  m_portConfig = new PELDEVEXCommPort.COMM_PORT_CONFIGURATION();


        /// <summary>
        /// 初期化
        /// </summary>
        public FormMain()
        {
            InitializeComponent();
            // Enum.ToObject maps the stored integer to GRADE as it is, and FormMain_FormClosing
            // stores the grade back.
            Globals.Global.Grade =
                (GRADE)Enum.ToObject(
                    typeof(GRADE),
                    Properties.Settings.Default.Grade);
        }


        /// <summary>
        /// フォームロード時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormMain_Load(object sender, EventArgs e) {
            try {
                this.Text = this.Text + string.Format(" ({0})", Application.ProductVersion);

                // Conifg設定を取り込む
                m_portConfig.PortName = Properties.Settings.Default.PortName;
                m_portConfig.BaudRate = Properties.Settings.Default.BaudRate;
                // Parity and stop bits are stored as the enum names that buttonSetup_Click writes.
                // A bad stored name throws here, which skips the rest of the load, including
                // opening the port.
                m_portConfig.Parity   = (Parity)Enum.Parse(
                                            typeof(Parity),
                                            Properties.Settings.Default.Parity);
                m_portConfig.DataBits = Properties.Settings.Default.DataBits;
                m_portConfig.StopBits = (System.IO.Ports.StopBits)Enum.Parse(
                                            typeof(System.IO.Ports.StopBits),
                                            Properties.Settings.Default.StopBits);


                // シリアルポート一覧を取得して
                // comboBoxに入れる
                foreach (string port in System.IO.Ports.SerialPort.GetPortNames()) {
                    comboBoxPorts.Items.Add(port);
                }

                // Config記録時のポートを選択する
                // ポートがなくなっていたら0を選択する
                comboBoxPorts.Text = m_portConfig.PortName;
                // Setting Text to a name not in the list leaves SelectedIndex at -1, which is how
                // a vanished port is detected, and with no ports nothing is selected.
                if ((comboBoxPorts.SelectedIndex < 0) && (comboBoxPorts.Items.Count > 0)) {
                    comboBoxPorts.SelectedIndex = 0;
                }

                // Restores the tab index saved in FormMain_FormClosing.
                tabControl.SelectedIndex = Properties.Settings.Default.TabIndex;

                // シリアルポートを開く
                PortOpen();
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Save is called only here, so settings changed in memory during the run reach disk at
        /// close, and the port is closed after saving.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            Properties.Settings.Default.Grade = (int)Globals.Global.Grade;
            Properties.Settings.Default.TabIndex = tabControl.SelectedIndex;
            Properties.Settings.Default.Save();
            m_port.Close();

        }


        /// <summary>
        /// コントロールの状態を更新する
        /// </summary>
        /// <param name="busy">処理中のみtrue<br />処理中以外の場合はfalse</param>
        public void UpdateControlState(bool busy)
        {
            // A null port counts as closed.
            bool portOpened = ((m_port != null) && m_port.IsOpened());

            checkBoxConnect.Checked = portOpened;
            comboBoxPorts.Enabled = !portOpened;
            buttonSetup.Enabled = !portOpened;
            // While busy, connect, exit and tab switching are locked, but the port list and setup
            // button follow only the port state.
            checkBoxConnect.Enabled = !busy;
            buttonExit.Enabled = !busy;
            tabControl.Enabled = !busy;

            userControlConfiguration.UpdateControlState(portOpened, busy);
            userControlUpdate.UpdateControlState(portOpened, busy);
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            Close();
        }


        /// <summary>
        /// AutoCheck is off, so Checked still holds the old state here: a checked box means
        /// connected, so the click disconnects, and otherwise it opens the port named in the combo
        /// box. UpdateControlState then syncs the box.
        /// </summary>
        private void checkBoxConnect_Click(object sender, EventArgs e)
        {
            try {
                if (checkBoxConnect.Checked) {
                    m_port.Close();
                    UpdateControlState(false);
                }
                else {
                    m_portConfig.PortName = comboBoxPorts.Text;
                    PortOpen();
                }
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The finally refreshes the controls even when Open throws, before the exception reaches
        /// the caller's message box. The port name and the tabs' port reference are updated only
        /// after a successful open.
        /// </summary>
        private void PortOpen()
        {
            try {
                m_port.Open(m_portConfig);
                // ポート名はプログラム終了時に記録するので
                // 変更直後にプログラムが落ちても記録されてしまうので
                // ここで記録しておく
                Properties.Settings.Default.PortName = m_portConfig.PortName;
                userControlConfiguration.SetPort(m_port);
                userControlUpdate.SetPort(m_port);
            }
            finally {
                UpdateControlState(false);
            }
        }

        private void buttonSetup_Click(object sender, EventArgs e)
        {
            try {
                FormCommSetup form = new FormCommSetup(m_portConfig);
                // The new line settings take effect at the next PortOpen, since setup is only
                // enabled while the port is closed.
                if (form.ShowDialog() == DialogResult.OK) {
                    // Config設定を記録
                    Properties.Settings.Default.BaudRate = m_portConfig.BaudRate;
                    Properties.Settings.Default.Parity   = m_portConfig.Parity.ToString();
                    Properties.Settings.Default.DataBits = m_portConfig.DataBits;
                    Properties.Settings.Default.StopBits = m_portConfig.StopBits.ToString();
                }
                form.Dispose();
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// プログレスバーの表示を上書きする
        /// </summary>
        /// <param name="value">表示する数値</param>
        public void ShowProgress(int value)
        {
            // Progress may arrive from a worker thread, so Invoke re-runs this method on the UI
            // thread and waits for it. ProgressBar throws for a value outside its Minimum to
            // Maximum range.
            if (InvokeRequired) {
                Invoke(new MethodInvoker(() => { ShowProgress(value); }));
                return;
            }

            progressBarProgress.Value = value;
        }


        /// <summary>
        /// 処理結果メッセージと背景色を表示する
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        /// <param name="color">背景色</param>
        public void ShowStatus(string message, Color color)
        {
            // Unlike ShowProgress, this method does not marshal, so it must be called on the UI
            // thread.
            textBoxStatus.Text = message;
            textBoxStatus.BackColor = color;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout in which checkBoxConnect.AutoCheck is false, so clicks do not toggle the
        /// box and its state is left to UpdateControlState.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormMain));
            this.label1 = new Label();
            this.comboBoxPorts = new ComboBox();
            this.buttonSetup = new Button();
            this.buttonExit = new Button();
            this.checkBoxConnect = new CheckBox();
            this.textBoxStatus = new TextBox();
            this.progressBarProgress = new ProgressBar();
            this.label5 = new Label();
            this.label2 = new Label();
            this.tabControl = new TabControl();
            this.tabPageConfiguration = new TabPage();
            this.userControlConfiguration = new UserControlConfiguration();
            this.tabPageUpdate = new TabPage();
            this.userControlUpdate = new UserControlUpdate();
            this.tabControl.SuspendLayout();
            this.tabPageConfiguration.SuspendLayout();
            this.tabPageUpdate.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxPorts
            // 
            this.comboBoxPorts.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPorts, "comboBoxPorts");
            this.comboBoxPorts.Name = "comboBoxPorts";
            this.comboBoxPorts.Sorted = true;
            // 
            // buttonSetup
            // 
            resources.ApplyResources(this.buttonSetup, "buttonSetup");
            this.buttonSetup.Name = "buttonSetup";
            this.buttonSetup.UseVisualStyleBackColor = true;
            this.buttonSetup.Click += new EventHandler(this.buttonSetup_Click);
            // 
            // buttonExit
            // 
            resources.ApplyResources(this.buttonExit, "buttonExit");
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new EventHandler(this.buttonExit_Click);
            // 
            // checkBoxConnect
            // 
            resources.ApplyResources(this.checkBoxConnect, "checkBoxConnect");
            this.checkBoxConnect.AutoCheck = false;
            this.checkBoxConnect.Name = "checkBoxConnect";
            this.checkBoxConnect.UseVisualStyleBackColor = true;
            this.checkBoxConnect.Click += new EventHandler(this.checkBoxConnect_Click);
            // 
            // textBoxStatus
            // 
            resources.ApplyResources(this.textBoxStatus, "textBoxStatus");
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.ReadOnly = true;
            // 
            // progressBarProgress
            // 
            resources.ApplyResources(this.progressBarProgress, "progressBarProgress");
            this.progressBarProgress.Name = "progressBarProgress";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageConfiguration);
            this.tabControl.Controls.Add(this.tabPageUpdate);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPageConfiguration
            // 
            this.tabPageConfiguration.Controls.Add(this.userControlConfiguration);
            resources.ApplyResources(this.tabPageConfiguration, "tabPageConfiguration");
            this.tabPageConfiguration.Name = "tabPageConfiguration";
            this.tabPageConfiguration.UseVisualStyleBackColor = true;
            // 
            // userControlConfiguration
            // 
            resources.ApplyResources(this.userControlConfiguration, "userControlConfiguration");
            this.userControlConfiguration.Name = "userControlConfiguration";
            // 
            // tabPageUpdate
            // 
            this.tabPageUpdate.Controls.Add(this.userControlUpdate);
            resources.ApplyResources(this.tabPageUpdate, "tabPageUpdate");
            this.tabPageUpdate.Name = "tabPageUpdate";
            this.tabPageUpdate.UseVisualStyleBackColor = true;
            // 
            // userControlUpdate
            // 
            resources.ApplyResources(this.userControlUpdate, "userControlUpdate");
            this.userControlUpdate.Name = "userControlUpdate";
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.progressBarProgress);
            this.Controls.Add(this.textBoxStatus);
            this.Controls.Add(this.checkBoxConnect);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.buttonSetup);
            this.Controls.Add(this.comboBoxPorts);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.FormClosing += new FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new EventHandler(this.FormMain_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPageConfiguration.ResumeLayout(false);
            this.tabPageUpdate.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
