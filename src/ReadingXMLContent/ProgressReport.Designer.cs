namespace ReadingXMLContent
{
    partial class ProgressReport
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
            this.lblStage = new System.Windows.Forms.Label();
            this.pbStage = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblStage
            // 
            this.lblStage.AutoSize = true;
            this.lblStage.Location = new System.Drawing.Point(12, 12);
            this.lblStage.Name = "lblStage";
            this.lblStage.Size = new System.Drawing.Size(160, 13);
            this.lblStage.Text = "Loading the file, please wait...";
            // 
            // pbStage
            // 
            this.pbStage.Location = new System.Drawing.Point(12, 36);
            this.pbStage.Maximum = 4;
            this.pbStage.Name = "pbStage";
            this.pbStage.Size = new System.Drawing.Size(300, 23);
            // 
            // ProgressReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 71);
            this.ControlBox = false;
            this.Controls.Add(this.lblStage);
            this.Controls.Add(this.pbStage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressReport";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Repairing";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblStage;
        internal System.Windows.Forms.ProgressBar pbStage;
    }
}
