/*
 * A dialog that edits the serial line settings held in a shared COMM_PORT_CONFIGURATION object. On
 * load, the four combo boxes show its baud rate, parity, data bits and stop bits as text, and OK
 * parses them back into the same object. The caller keeps the reference and reads the changed
 * fields after ShowDialog returns OK. Cancel closes through the button's DialogResult and leaves
 * the object untouched.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VelviTra
{
    public class FormCommSetup : Form {

        /// <summary>
        /// ポート情報
        /// </summary>
        private PELDEVEXCommPort.COMM_PORT_CONFIGURATION m_portConf;

        private IContainer components = null;
        private ComboBox comboBoxBitRate;
        private Label label1;
        private ComboBox comboBoxParity;
        private Label label2;
        private ComboBox comboBoxDataBits;
        private Label label3;
        private ComboBox comboBoxStopBits;
        private Label label4;
        private Button buttonOk;
        private Button buttonCancel;


        /// <summary>
        /// 初期化し、ポート情報を得る
        /// </summary>
        /// <param name="portConf">ポート情報</param>
        public FormCommSetup(PELDEVEXCommPort.COMM_PORT_CONFIGURATION portConf)
        {
            // COMM_PORT_CONFIGURATION is a class, so this keeps a reference and the edits made on
            // OK are visible to whoever passed it in.
            m_portConf = portConf;
            InitializeComponent();
        }


        /// <summary>
        /// フォームロード時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormCommSetup_Load(object sender, EventArgs e)
        {
            comboBoxBitRate.Text = m_portConf.BaudRate.ToString();
            // Enum names such as None or One are shown, and buttonOk_Click parses these same names
            // back.
            comboBoxParity.Text = m_portConf.Parity.ToString();
            comboBoxDataBits.Text = m_portConf.DataBits.ToString();
            comboBoxStopBits.Text = m_portConf.StopBits.ToString();
        }


        /// <summary>
        /// Every field is parsed before any is written, so a parse error changes nothing. Only a
        /// full parse closes the dialog with OK; after an error it stays open.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try {
                var baudRate = int.Parse(comboBoxBitRate.Text);
                // Enum.Parse takes a name or numeric text, and unknown text throws, so the catch
                // shows the error.
                var parity   = (System.IO.Ports.Parity)Enum.Parse(
                                        typeof(System.IO.Ports.Parity),
                                        comboBoxParity.Text);
                var dataBits = int.Parse(comboBoxDataBits.Text);
                var stopBits = (System.IO.Ports.StopBits)Enum.Parse(
                                        typeof(System.IO.Ports.StopBits),
                                        comboBoxStopBits.Text);
                m_portConf.BaudRate = baudRate;
                m_portConf.Parity   = parity;
                m_portConf.DataBits = dataBits;
                m_portConf.StopBits = stopBits;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout in which the texts, positions and combo box item lists come from the
        /// form's resources. OK is the AcceptButton and Cancel the CancelButton, so Enter and
        /// Escape trigger them.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormCommSetup));
            this.comboBoxBitRate = new ComboBox();
            this.label1 = new Label();
            this.comboBoxParity = new ComboBox();
            this.label2 = new Label();
            this.comboBoxDataBits = new ComboBox();
            this.label3 = new Label();
            this.comboBoxStopBits = new ComboBox();
            this.label4 = new Label();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // comboBoxBitRate
            // 
            resources.ApplyResources(this.comboBoxBitRate, "comboBoxBitRate");
            this.comboBoxBitRate.FormattingEnabled = true;
            this.comboBoxBitRate.Items.AddRange(new object[] {
                resources.GetString("comboBoxBitRate.Items"),
                resources.GetString("comboBoxBitRate.Items1"),
                resources.GetString("comboBoxBitRate.Items2"),
                resources.GetString("comboBoxBitRate.Items3"),
                resources.GetString("comboBoxBitRate.Items4"),
                resources.GetString("comboBoxBitRate.Items5"),
                resources.GetString("comboBoxBitRate.Items6"),
                resources.GetString("comboBoxBitRate.Items7"),
                resources.GetString("comboBoxBitRate.Items8"),
                resources.GetString("comboBoxBitRate.Items9")});
            this.comboBoxBitRate.Name = "comboBoxBitRate";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxParity
            // 
            resources.ApplyResources(this.comboBoxParity, "comboBoxParity");
            this.comboBoxParity.FormattingEnabled = true;
            this.comboBoxParity.Items.AddRange(new object[] {
                resources.GetString("comboBoxParity.Items"),
                resources.GetString("comboBoxParity.Items1"),
                resources.GetString("comboBoxParity.Items2")});
            this.comboBoxParity.Name = "comboBoxParity";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // comboBoxDataBits
            // 
            resources.ApplyResources(this.comboBoxDataBits, "comboBoxDataBits");
            this.comboBoxDataBits.FormattingEnabled = true;
            this.comboBoxDataBits.Items.AddRange(new object[] {
                resources.GetString("comboBoxDataBits.Items"),
                resources.GetString("comboBoxDataBits.Items1")});
            this.comboBoxDataBits.Name = "comboBoxDataBits";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // comboBoxStopBits
            // 
            resources.ApplyResources(this.comboBoxStopBits, "comboBoxStopBits");
            this.comboBoxStopBits.FormattingEnabled = true;
            this.comboBoxStopBits.Items.AddRange(new object[] {
                resources.GetString("comboBoxStopBits.Items"),
                resources.GetString("comboBoxStopBits.Items1")});
            this.comboBoxStopBits.Name = "comboBoxStopBits";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FormCommSetup
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxStopBits);
            this.Controls.Add(this.comboBoxDataBits);
            this.Controls.Add(this.comboBoxParity);
            this.Controls.Add(this.comboBoxBitRate);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCommSetup";
            this.Load += new EventHandler(this.FormCommSetup_Load);
            this.ResumeLayout(false);
        }
    }
}
