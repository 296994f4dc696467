/*
 * Lets the user read and write a set of communication settings through ConfigurationSession, and
 * pick the grade that decides which bit rates are offered. SetControlValues copies m_data into the
 * controls and GetControlValues copies them back, each mapping device codes to list indices. The
 * Get and Set buttons run the session on m_data between those copies and mark the form busy while
 * it runs. Changing the grade updates the global grade, sets the ID code in m_data, and adds or
 * removes the tenth bit rate entry.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace VelviTra
{
    public partial class UserControlConfiguration : UserControl
    {
        /// <summary>
        /// This is read on each use, so it is null until the control sits on a form. SetPort hands
        /// the session whatever value it has at that moment.
        /// </summary>
        private FormMain m_form {
            get { return (FormMain)ParentForm; }
        }
        private PELDEVEXCommPort m_port;
        private ConfigurationSession m_session;
        private ConfigurationData m_data = new ConfigurationData();

        public UserControlConfiguration()
        {
            InitializeComponent();

            // These controls start hidden. UpdateControlEnable later changes only whether two of
            // them are enabled, not whether they are visible.
            textBoxValue.Visible = false;
            checkBoxRtsLineConvControl.Visible = false;
            labelFileName.Visible = comboBoxFileName.Visible = false;
            labelLimitsFiles.Visible = textBoxLimitsFiles.Visible = false;
        }
        public void SetPort(PELDEVEXCommPort port)
        {
            m_port = port;
            m_session = new ConfigurationSession(m_port, m_form);
        }
        /// <summary>
        /// The grade can be changed only while the port is closed. Set and Get work only while it
        /// is open and no operation is running.
        /// </summary>
        public void UpdateControlState(bool opened, bool busy)
        {
            comboBoxGrade.Enabled = !opened;
            buttonSet.Enabled = opened && (!busy);
            buttonGet.Enabled = opened && (!busy);
        }

        private void UpdateControlEnable()
        {
            labelLimitsFiles.Enabled = textBoxLimitsFiles.Enabled = m_session.AvailableConfiguration_1; // 1
            checkBoxRtsLineConvControl.Enabled = m_session.AvailableConfiguration_30; // 30
        }

        /// <summary>
        /// A code with no case here leaves that list's selection as it was. Bit rate 0x0900 is
        /// selected only when the tenth entry exists, and OnChangedBy adds that entry only for the
        /// advanced grade. Data bits map in reverse order: 0x8000 is index 0 and 0x0000 is index 1.
        /// </summary>
        private void SetControlValues()
        {
            switch (m_data.Edition) {
                case 2: comboBoxEdition.SelectedIndex = 0; break;
                case 1: comboBoxEdition.SelectedIndex = 1; break;
            }
            switch (m_data.BitRate) {
                case 0x0000: comboBoxBitRate.SelectedIndex = 0; break;
                case 0x0100: comboBoxBitRate.SelectedIndex = 1; break;
                case 0x0200: comboBoxBitRate.SelectedIndex = 2; break;
                case 0x0300: comboBoxBitRate.SelectedIndex = 3; break;
                case 0x0400: comboBoxBitRate.SelectedIndex = 4; break;
                case 0x0500: comboBoxBitRate.SelectedIndex = 5; break;
                case 0x0600: comboBoxBitRate.SelectedIndex = 6; break;
                case 0x0700: comboBoxBitRate.SelectedIndex = 7; break;
                case 0x0800: comboBoxBitRate.SelectedIndex = 8; break;
                case 0x0900:
                    if (comboBoxBitRate.Items.Count > 9) comboBoxBitRate.SelectedIndex = 9;
                    break;
            }
            switch (m_data.DataBits) {
                case 0x0000: comboBoxDataBits.SelectedIndex = 1; break;
                case 0x8000: comboBoxDataBits.SelectedIndex = 0; break;
            }
            switch (m_data.StopBits) {
                case 0x0000: comboBoxStopBits.SelectedIndex = 0; break;
                case 0x4000: comboBoxStopBits.SelectedIndex = 1; break;
            }
            checkBoxRtsFlowControl.Checked = m_data.RtsFlowControl;
            checkBoxCommErrorAutoClear.Checked = m_data.CommErrorAutoClear;
            textBoxLimitsFiles.Text = m_data.LimitsFiles.ToString();
            textBoxValue.Text = m_data.Value.ToString("X04");
            checkBoxRtsLineConvControl.Checked = m_data.RtsLineConvControl;
        }

        /// <summary>
        /// An index of -1 leaves that field of m_data unchanged. Int32.Parse throws on non-numeric
        /// text after the fields above it are already copied and before RtsLineConvControl is; the
        /// caller's catch shows the message.
        /// </summary>
        private void GetControlValues()
        {
            switch (comboBoxEdition.SelectedIndex) {
                case 0: m_data.Edition = 0x0002; break;
                case 1: m_data.Edition = 0x0001; break;
            }
            switch (comboBoxBitRate.SelectedIndex) {
                case 0: m_data.BitRate = 0x0000; break;
                case 1: m_data.BitRate = 0x0100; break;
                case 2: m_data.BitRate = 0x0200; break;
                case 3: m_data.BitRate = 0x0300; break;
                case 4: m_data.BitRate = 0x0400; break;
                case 5: m_data.BitRate = 0x0500; break;
                case 6: m_data.BitRate = 0x0600; break;
                case 7: m_data.BitRate = 0x0700; break;
                case 8: m_data.BitRate = 0x0800; break;
                case 9: m_data.BitRate = 0x0900; break;
            }
            switch(comboBoxDataBits.SelectedIndex) {
                case 0: m_data.DataBits = 0x8000; break;
                case 1: m_data.DataBits = 0x0000; break;
            }
            switch (comboBoxStopBits.SelectedIndex) {
                case 0: m_data.StopBits = 0x0000; break;
                case 1: m_data.StopBits = 0x4000; break;
            }
            m_data.RtsFlowControl = checkBoxRtsFlowControl.Checked;
            m_data.CommErrorAutoClear = checkBoxCommErrorAutoClear.Checked;
            m_data.LimitsFiles = Int32.Parse(textBoxLimitsFiles.Text);
            textBoxValue.Text = m_data.Value.ToString("X04");
            m_data.RtsLineConvControl = checkBoxRtsLineConvControl.Checked;
        }

        /// <summary>
        /// Each branch checks the item count first, so repeated calls neither add the entry twice
        /// nor remove a ninth one. Example: switching to basic with the tenth entry selected first
        /// moves the selection to index 8, so a bit rate stays selected when the entry is removed.
        /// </summary>
        private void OnChangedBy(GRADE grade)
        {
            m_data.SetIdCode(grade);

            switch (grade) {
                case GRADE.BASIC:
                    if (comboBoxBitRate.Items.Count > 9)
                    {
                        if (comboBoxBitRate.SelectedIndex == 9)
                        {
                            comboBoxBitRate.SelectedIndex--;
                        }
                        comboBoxBitRate.Items.RemoveAt(9);
                    }
                    break;
                case GRADE.ADVANCED:
                    if (comboBoxBitRate.Items.Count <= (9))
                    {
                        comboBoxBitRate.Items.Insert(9, "230400");      // 230400 bps
                    }
                    break;
            }
        }

        private void UserControlConfiguration_Load(object sender, EventArgs e)
        {
            // The bit rate list is set for the grade before SetControlValues runs, so its check
            // for the tenth entry sees the right count. Setting SelectedIndex here does not raise
            // SelectionChangeCommitted, which fires only on user changes.
            OnChangedBy(Globals.Global.Grade);

            switch (Globals.Global.Grade) {
                case GRADE.BASIC: comboBoxGrade.SelectedIndex = 0; break;
                case GRADE.ADVANCED: comboBoxGrade.SelectedIndex = 1; break;
            }
            SetControlValues();
        }

        private void comboBoxGrade_SelectionChangeCommitted(object sender, EventArgs e)
        {
            try
            {
                switch (comboBoxGrade.SelectedIndex)
                {
                    case 0: Globals.Global.Grade = GRADE.BASIC; break;
                    case 1: Globals.Global.Grade = GRADE.ADVANCED; break;
                }
                OnChangedBy(Globals.Global.Grade);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// UpdateControlEnable runs after success and after an error status alike, but an exception
        /// skips it. The finally always clears the busy state.
        /// </summary>
        private async void buttonGet_Click(object sender, EventArgs e)
        {
            try {
                m_form.UpdateControlState(true);
                m_form.ShowProgress(0);
                m_form.ShowStatus(Properties.Resources.Executing, StatusColor.Excecute);
                var status = await m_session.Get(m_data);
                if (status == null)
                {
                    m_form.ShowStatus(Properties.Resources.Success, StatusColor.Success);
                    m_form.ShowProgress(100);
                    SetControlValues();
                }
                else {
                    m_form.ShowStatus(string.Format("{0} : [{1}]", Properties.Resources.Error, status), StatusColor.Error);
                }
                UpdateControlEnable();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            } finally {
                m_form.UpdateControlState(false);
            }
        }

        private async void buttonSet_Click(object sender, EventArgs e)
        {
            try {
                // Control values are read before the form is marked busy, so a parse error goes
                // straight to the message box. SetControlValues afterwards redisplays m_data
                // whether or not the session succeeded.
                GetControlValues();
                m_form.UpdateControlState(true);
                m_form.ShowProgress(0);
                m_form.ShowStatus(Properties.Resources.Executing, StatusColor.Excecute);
                var status = await m_session.Set(m_data);
                if (status == null)
                {
                    m_form.ShowStatus(Properties.Resources.Success, StatusColor.Success);
                    m_form.ShowProgress(100);
                }
                else {
                    m_form.ShowStatus(string.Format("{0} : [{1}]", Properties.Resources.Error, status), StatusColor.Error);
                }
                SetControlValues();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            } finally {
                m_form.UpdateControlState(false);
            }
        }

        /// <summary>
        /// The two RTS options exclude each other. Unchecking the other box raises its handler with
        /// Checked false, which does nothing, so the pair does not loop.
        /// </summary>
        private void checkBoxRtsFlowControl_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxRtsFlowControl.Checked) {
                checkBoxRtsLineConvControl.Checked = false;
            }
        }

        private void checkBoxRtsLineConvControl_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxRtsLineConvControl.Checked) {
                checkBoxRtsFlowControl.Checked = false;
            }
        }
    }
}
