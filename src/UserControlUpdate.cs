/*
 * A Windows Forms panel that lets the user pick an update file, parses it into an UpdateData kept
 * in m_data, and writes that data through an UpdateSession on the port handed in by SetPort. The
 * last chosen path is kept in Settings.Default.UpdateFilePath and reused to preselect the next
 * dialog and to name saved copies. Status text, progress and button enabling all go through the
 * parent FormMain, so the control must be placed on that form before SetPort or any button is
 * used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using VelviTra.Properties;

namespace VelviTra
{
    public class UserControlUpdate : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Button buttonOpen;
        private TextBox textBoxFile;
        private Button buttonWrite;
        private OpenFileDialog openFileDialogFu2;
        private Button buttonOpenMot;
        private OpenFileDialog openFileDialogMot;
        private TextBox textBoxPath;
        private Button buttonSaveFu2;

        private PELDEVEXCommPort m_port;
        /// <summary>
        /// Stays null until SetPort runs, so Write must not be reachable before then.
        /// </summary>
        private UpdateSession m_session;
        private string m_path;
        /// <summary>
        /// Null until a file loads; this gates both the Write and Save buttons.
        /// </summary>
        private UpdateData m_data;

        /// <summary>
        /// Casts ParentForm on every read, so it yields null before the control is parented.
        /// </summary>
        private FormMain m_form
        {
            get { return (FormMain)this.ParentForm; }
        }

        public UserControlUpdate()
        {
            InitializeComponent();
        }

        public void SetPort(PELDEVEXCommPort port)
        {
            m_port = port;
            // The session captures m_form now, so the control must already sit on its FormMain.
            m_session = new UpdateSession(m_port, m_form);
        }

        public void UpdateControlState(bool opened, bool busy)
        {
            buttonWrite.Enabled = ((opened == true) && (busy == false) && (m_data != null));
            buttonSaveFu2.Enabled = (m_data != null);
        }

        private void UserControlUpdate_Load(object sender, EventArgs e)
        {
            m_path = Settings.Default.UpdateFilePath;

            // The MOT open and fu2 save buttons start hidden.
            buttonOpenMot.Visible = false;
            buttonSaveFu2.Visible = false;
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialogFu2.FileName = Path.GetFileName(Settings.Default.UpdateFilePath);
                // The guard avoids calling GetDirectoryName on an empty path when nothing was
                // chosen before.
                if (!String.IsNullOrEmpty(Settings.Default.UpdateFilePath))
                {
                    openFileDialogFu2.InitialDirectory = Path.GetDirectoryName(Settings.Default.UpdateFilePath);
                }

                if (openFileDialogFu2.ShowDialog() == DialogResult.OK)
                {
                    // The path and text boxes update before parsing, so a parse failure still
                    // changes them while m_data keeps its previous value.
                    Settings.Default.UpdateFilePath = openFileDialogFu2.FileName;
                    textBoxFile.Text = Path.GetFileName(openFileDialogFu2.FileName);
                    textBoxPath.Text = Path.GetDirectoryName(openFileDialogFu2.FileName);

                    m_data = UpdateData.Load(openFileDialogFu2.OpenFile());

                    // Passing false refreshes button states as idle, letting Write enable now that
                    // data exists.
                    m_form.UpdateControlState(false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void buttonOpenMot_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialogMot.FileName = Path.GetFileName(Settings.Default.UpdateFilePath);
                if (!String.IsNullOrEmpty(Settings.Default.UpdateFilePath))
                {
                    openFileDialogMot.InitialDirectory = Path.GetDirectoryName(Settings.Default.UpdateFilePath);
                }

                if (openFileDialogMot.ShowDialog() == DialogResult.OK)
                {
                    Settings.Default.UpdateFilePath = openFileDialogMot.FileName;
                    textBoxFile.Text = Path.GetFileName(openFileDialogMot.FileName);
                    textBoxPath.Text = Path.GetDirectoryName(openFileDialogMot.FileName);

                    // MotFile.Read also yields an UpdateData, so the rest of the flow is shared
                    // with the fu2 path.
                    m_data = MotFile.Read(openFileDialogMot.OpenFile());

                    m_form.UpdateControlState(false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void buttonSaveFu2_Click(object sender, EventArgs e)
        {
            try
            {
                // The copy lands beside the last opened file with its extension swapped, e.g.
                // C:\a\b.mot becomes C:\a\b.fu2, and FileMode.Create overwrites any existing file.
                using (FileStream stream = new FileStream(Path.ChangeExtension(Settings.Default.UpdateFilePath, "fu2"), FileMode.Create, FileAccess.Write))
                {
                    // 保存用
                    m_data.Save(stream);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Being async void, any exception must be caught here or it would escape to the UI thread.
        /// </summary>
        private async void buttonWrite_Click(object sender, EventArgs e)
        {
            try
            {
                // True marks the form busy so controls lock during the write; the finally block
                // always unlocks them.
                m_form.UpdateControlState(true);
                m_form.ShowProgress(0);

                m_form.ShowStatus(Resources.Executing, StatusColor.Excecute);

                // A null result means success; any other string is error text, shown as e.g.
                // "Error : [text]".
                string result = await m_session.Execute(m_data);
                if (result == null)
                {
                    m_form.ShowStatus(Resources.Success, StatusColor.Success);
                    m_form.ShowProgress(100);
                }
                else
                {
                    m_form.ShowStatus(String.Format("{0} : [{1}]", Resources.Error, result), StatusColor.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                m_form.UpdateControlState(false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; captions and positions come from the resource file via ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlUpdate));
            this.label1 = new System.Windows.Forms.Label();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.textBoxFile = new System.Windows.Forms.TextBox();
            this.buttonWrite = new System.Windows.Forms.Button();
            this.openFileDialogFu2 = new System.Windows.Forms.OpenFileDialog();
            this.buttonOpenMot = new System.Windows.Forms.Button();
            this.openFileDialogMot = new System.Windows.Forms.OpenFileDialog();
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.buttonSaveFu2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonOpen
            // 
            resources.ApplyResources(this.buttonOpen, "buttonOpen");
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // textBoxFile
            // 
            resources.ApplyResources(this.textBoxFile, "textBoxFile");
            this.textBoxFile.Name = "textBoxFile";
            this.textBoxFile.ReadOnly = true;
            // 
            // buttonWrite
            // 
            resources.ApplyResources(this.buttonWrite, "buttonWrite");
            this.buttonWrite.Name = "buttonWrite";
            this.buttonWrite.UseVisualStyleBackColor = true;
            this.buttonWrite.Click += new System.EventHandler(this.buttonWrite_Click);
            // 
            // openFileDialogFu2
            // 
            this.openFileDialogFu2.DefaultExt = "fu2";
            resources.ApplyResources(this.openFileDialogFu2, "openFileDialogFu2");
            // 
            // buttonOpenMot
            // 
            resources.ApplyResources(this.buttonOpenMot, "buttonOpenMot");
            this.buttonOpenMot.Name = "buttonOpenMot";
            this.buttonOpenMot.UseVisualStyleBackColor = true;
            this.buttonOpenMot.Click += new System.EventHandler(this.buttonOpenMot_Click);
            // 
            // openFileDialogMot
            // 
            this.openFileDialogMot.DefaultExt = "mot";
            resources.ApplyResources(this.openFileDialogMot, "openFileDialogMot");
            // 
            // textBoxPath
            // 
            resources.ApplyResources(this.textBoxPath, "textBoxPath");
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.ReadOnly = true;
            // 
            // buttonSaveFu2
            // 
            resources.ApplyResources(this.buttonSaveFu2, "buttonSaveFu2");
            this.buttonSaveFu2.Name = "buttonSaveFu2";
            this.buttonSaveFu2.UseVisualStyleBackColor = true;
            this.buttonSaveFu2.Click += new System.EventHandler(this.buttonSaveFu2_Click);
            // 
            // UserControlUpdate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxPath);
            this.Controls.Add(this.textBoxFile);
            this.Controls.Add(this.buttonWrite);
            this.Controls.Add(this.buttonSaveFu2);
            this.Controls.Add(this.buttonOpenMot);
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.label1);
            this.Name = "UserControlUpdate";
            this.Load += new System.EventHandler(this.UserControlUpdate_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
