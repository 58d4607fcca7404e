namespace ReadingXMLContent
{
    partial class MainForm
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
            this.lblFilePath = new System.Windows.Forms.Label();
            this.txtFilePath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnRepair = new System.Windows.Forms.Button();
            this.rtxtContentXml = new System.Windows.Forms.RichTextBox();
            this.rbtnDocxFile = new System.Windows.Forms.RadioButton();
            this.rbtnRtfFile = new System.Windows.Forms.RadioButton();
            this.btnSave = new System.Windows.Forms.Button();
            this.dlgOpenDocx = new System.Windows.Forms.OpenFileDialog();
            this.dlgSaveFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.RecoveryThread = new System.ComponentModel.BackgroundWorker();
            this.SaveThread = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // lblFilePath
            // 
            this.lblFilePath.AutoSize = true;
            this.lblFilePath.Location = new System.Drawing.Point(12, 15);
            this.lblFilePath.Name = "lblFilePath";
            this.lblFilePath.Size = new System.Drawing.Size(74, 13);
            this.lblFilePath.Text = "Damaged file:";
            // 
            // txtFilePath
            // 
            this.txtFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilePath.Location = new System.Drawing.Point(92, 12);
            this.txtFilePath.Name = "txtFilePath";
            this.txtFilePath.Size = new System.Drawing.Size(438, 20);
            this.txtFilePath.TabIndex = 0;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(536, 10);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnRepair
            // 
            this.btnRepair.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRepair.Location = new System.Drawing.Point(617, 10);
            this.btnRepair.Name = "btnRepair";
            this.btnRepair.Size = new System.Drawing.Size(75, 23);
            this.btnRepair.TabIndex = 2;
            this.btnRepair.Text = "Repair";
            this.btnRepair.Click += new System.EventHandler(this.btnRepair_Click);
            // 
            // rtxtContentXml
            // 
            this.rtxtContentXml.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.rtxtContentXml.Location = new System.Drawing.Point(12, 42);
            this.rtxtContentXml.Name = "rtxtContentXml";
            this.rtxtContentXml.Size = new System.Drawing.Size(680, 380);
            this.rtxtContentXml.TabIndex = 3;
            this.rtxtContentXml.Text = "";
            // 
            // rbtnDocxFile
            // 
            this.rbtnDocxFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbtnDocxFile.AutoSize = true;
            this.rbtnDocxFile.Location = new System.Drawing.Point(12, 433);
            this.rbtnDocxFile.Name = "rbtnDocxFile";
            this.rbtnDocxFile.Size = new System.Drawing.Size(93, 17);
            this.rbtnDocxFile.TabIndex = 4;
            this.rbtnDocxFile.Text = "Save as DOCX";
            // 
            // rbtnRtfFile
            // 
            this.rbtnRtfFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbtnRtfFile.AutoSize = true;
            this.rbtnRtfFile.Checked = true;
            this.rbtnRtfFile.Location = new System.Drawing.Point(130, 433);
            this.rbtnRtfFile.Name = "rbtnRtfFile";
            this.rbtnRtfFile.Size = new System.Drawing.Size(86, 17);
            this.rbtnRtfFile.TabIndex = 5;
            this.rbtnRtfFile.TabStop = true;
            this.rbtnRtfFile.Text = "Save as RTF";
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(617, 430);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // dlgOpenDocx
            // 
            this.dlgOpenDocx.Filter = "Word documents (*.docx)|*.docx";
            // 
            // RecoveryThread
            // 
            this.RecoveryThread.WorkerReportsProgress = true;
            this.RecoveryThread.WorkerSupportsCancellation = true;
            this.RecoveryThread.DoWork += new System.ComponentModel.DoWorkEventHandler(this.RecoveryThread_DoWork);
            this.RecoveryThread.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.RecoveryThread_ProgressChanged);
            this.RecoveryThread.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.RecoveryThread_RunWorkerCompleted);
            // 
            // SaveThread
            // 
            this.SaveThread.DoWork += new System.ComponentModel.DoWorkEventHandler(this.SaveThread_DoWork);
            this.SaveThread.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.SaveThread_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 462);
            this.Controls.Add(this.lblFilePath);
            this.Controls.Add(this.txtFilePath);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnRepair);
            this.Controls.Add(this.rtxtContentXml);
            this.Controls.Add(this.rbtnDocxFile);
            this.Controls.Add(this.rbtnRtfFile);
            this.Controls.Add(this.btnSave);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblFilePath;
        internal System.Windows.Forms.TextBox txtFilePath;
        private System.Windows.Forms.Button btnBrowse;
        internal System.Windows.Forms.Button btnRepair;
        public System.Windows.Forms.RichTextBox rtxtContentXml;
        public System.Windows.Forms.RadioButton rbtnDocxFile;
        public System.Windows.Forms.RadioButton rbtnRtfFile;
        internal System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.OpenFileDialog dlgOpenDocx;
        private System.Windows.Forms.FolderBrowserDialog dlgSaveFolder;
        public System.ComponentModel.BackgroundWorker RecoveryThread;
        private System.ComponentModel.BackgroundWorker SaveThread;
    }
}
