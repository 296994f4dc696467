namespace VelviTra
{
    partial class UserControlConfiguration
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlConfiguration));
			this.buttonSet = new System.Windows.Forms.Button();
			this.buttonGet = new System.Windows.Forms.Button();
			this.textBoxValue = new System.Windows.Forms.TextBox();
			this.comboBoxEdition = new System.Windows.Forms.ComboBox();
			this.comboBoxBitRate = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBoxDataBits = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.comboBoxStopBits = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.checkBoxCommErrorAutoClear = new System.Windows.Forms.CheckBox();
			this.checkBoxRtsFlowControl = new System.Windows.Forms.CheckBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.comboBoxGrade = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.textBoxLimitsFiles = new System.Windows.Forms.TextBox();
			this.labelLimitsFiles = new System.Windows.Forms.Label();
			this.checkBoxRtsLineConvControl = new System.Windows.Forms.CheckBox();
			this.label9 = new System.Windows.Forms.Label();
			this.comboBoxFileName = new System.Windows.Forms.ComboBox();
			this.labelFileName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonSet
			// 
			resources.ApplyResources(this.buttonSet, "buttonSet");
			this.buttonSet.Name = "buttonSet";
			this.buttonSet.UseVisualStyleBackColor = true;
			this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
			// 
			// buttonGet
			// 
			resources.ApplyResources(this.buttonGet, "buttonGet");
			this.buttonGet.Name = "buttonGet";
			this.buttonGet.UseVisualStyleBackColor = true;
			this.buttonGet.Click += new System.EventHandler(this.buttonGet_Click);
			// 
			// textBoxValue
			// 
			resources.ApplyResources(this.textBoxValue, "textBoxValue");
			this.textBoxValue.Name = "textBoxValue";
			this.textBoxValue.ReadOnly = true;
			// 
			// comboBoxEdition
			// 
			resources.ApplyResources(this.comboBoxEdition, "comboBoxEdition");
			this.comboBoxEdition.FormattingEnabled = true;
			this.comboBoxEdition.Items.AddRange(new object[] {
            resources.GetString("comboBoxEdition.Items"),
            resources.GetString("comboBoxEdition.Items1")});
			this.comboBoxEdition.Name = "comboBoxEdition";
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
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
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
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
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
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// checkBoxCommErrorAutoClear
			// 
			resources.ApplyResources(this.checkBoxCommErrorAutoClear, "checkBoxCommErrorAutoClear");
			this.checkBoxCommErrorAutoClear.Name = "checkBoxCommErrorAutoClear";
			this.checkBoxCommErrorAutoClear.UseVisualStyleBackColor = true;
			// 
			// checkBoxRtsFlowControl
			// 
			resources.ApplyResources(this.checkBoxRtsFlowControl, "checkBoxRtsFlowControl");
			this.checkBoxRtsFlowControl.Name = "checkBoxRtsFlowControl";
			this.checkBoxRtsFlowControl.UseVisualStyleBackColor = true;
			this.checkBoxRtsFlowControl.CheckedChanged += new System.EventHandler(this.checkBoxRtsFlowControl_CheckedChanged);
			// 
			// checkBox1
			// 
			resources.ApplyResources(this.checkBox1, "checkBox1");
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// comboBoxGrade
			// 
			resources.ApplyResources(this.comboBoxGrade, "comboBoxGrade");
			this.comboBoxGrade.FormattingEnabled = true;
			this.comboBoxGrade.Items.AddRange(new object[] {
            resources.GetString("comboBoxGrade.Items"),
            resources.GetString("comboBoxGrade.Items1")});
			this.comboBoxGrade.Name = "comboBoxGrade";
			this.comboBoxGrade.SelectionChangeCommitted += new System.EventHandler(this.comboBoxGrade_SelectionChangeCommitted);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// textBoxLimitsFiles
			// 
			resources.ApplyResources(this.textBoxLimitsFiles, "textBoxLimitsFiles");
			this.textBoxLimitsFiles.Name = "textBoxLimitsFiles";
			// 
			// labelLimitsFiles
			// 
			resources.ApplyResources(this.labelLimitsFiles, "labelLimitsFiles");
			this.labelLimitsFiles.Name = "labelLimitsFiles";
			// 
			// checkBoxRtsLineConvControl
			// 
			resources.ApplyResources(this.checkBoxRtsLineConvControl, "checkBoxRtsLineConvControl");
			this.checkBoxRtsLineConvControl.Name = "checkBoxRtsLineConvControl";
			this.checkBoxRtsLineConvControl.UseVisualStyleBackColor = true;
			this.checkBoxRtsLineConvControl.CheckedChanged += new System.EventHandler(this.checkBoxRtsLineConvControl_CheckedChanged);
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// comboBoxFileName
			// 
			resources.ApplyResources(this.comboBoxFileName, "comboBoxFileName");
			this.comboBoxFileName.FormattingEnabled = true;
			this.comboBoxFileName.Items.AddRange(new object[] {
            resources.GetString("comboBoxFileName.Items"),
            resources.GetString("comboBoxFileName.Items1")});
			this.comboBoxFileName.Name = "comboBoxFileName";
			// 
			// labelFileName
			// 
			resources.ApplyResources(this.labelFileName, "labelFileName");
			this.labelFileName.Name = "labelFileName";
			// 
			// UserControlConfiguration
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.checkBoxRtsLineConvControl);
			this.Controls.Add(this.checkBoxRtsFlowControl);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.checkBoxCommErrorAutoClear);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.labelLimitsFiles);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.labelFileName);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxGrade);
			this.Controls.Add(this.comboBoxFileName);
			this.Controls.Add(this.comboBoxStopBits);
			this.Controls.Add(this.comboBoxDataBits);
			this.Controls.Add(this.comboBoxBitRate);
			this.Controls.Add(this.comboBoxEdition);
			this.Controls.Add(this.textBoxLimitsFiles);
			this.Controls.Add(this.textBoxValue);
			this.Controls.Add(this.buttonGet);
			this.Controls.Add(this.buttonSet);
			this.Name = "UserControlConfiguration";
			this.Load += new System.EventHandler(this.UserControlConfiguration_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonSet;
        private System.Windows.Forms.Button buttonGet;
        private System.Windows.Forms.TextBox textBoxValue;
        private System.Windows.Forms.ComboBox comboBoxEdition;
        private System.Windows.Forms.ComboBox comboBoxBitRate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBoxDataBits;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboBoxStopBits;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox checkBoxCommErrorAutoClear;
        private System.Windows.Forms.CheckBox checkBoxRtsFlowControl;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox comboBoxGrade;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBoxLimitsFiles;
        private System.Windows.Forms.Label labelLimitsFiles;
        private System.Windows.Forms.CheckBox checkBoxRtsLineConvControl;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox comboBoxFileName;
        private System.Windows.Forms.Label labelFileName;
    }
}
