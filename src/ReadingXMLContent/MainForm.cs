/*
 * The main window loads and previews a .docx on the RecoveryThread worker while a modeless
 * ProgressReport shows the stage, then saves it as RTF or DOCX on the SaveThread worker behind a
 * modal SaveProgressForm. The RepairDocx made by the latest Repair click is shared by the load,
 * the save and that form's Stop button. Save needs a finished Repair first, and in the demo build
 * it only shows a purchase message.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PrinoVex.Gadgets;

namespace ReadingXMLContent
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// The program as shipped is the demo: the preview works, saving does not.
        /// </summary>
        public bool bIsDemoVersion = true;
        /// <summary>
        /// Made anew on each Repair click and kept afterwards; a later Save uses the instance from
        /// the latest Repair.
        /// </summary>
        internal RepairDocx objRepairDocx;
        private ProgressReport objProgressReport;
        private SaveProgressForm objSaveProgressForm;
        /// <summary>
        /// Captured on the UI thread at Save time, so the worker and the completion message use the
        /// same format even if the radio buttons change mid-save.
        /// </summary>
        private bool bSaveAsRtf;

        public MainForm()
        {
            InitializeComponent();
            this.Text = ConfigurationManager.Title;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (dlgOpenDocx.ShowDialog(this) == DialogResult.OK)
            {
                txtFilePath.Text = dlgOpenDocx.FileName;
            }
        }

        private void btnRepair_Click(object sender, EventArgs e)
        {
            objProgressReport = new ProgressReport();
            objRepairDocx = new RepairDocx(this, objProgressReport, bIsDemoVersion);
            objRepairDocx.m_evtStopDisplayInRTB += stopDisplayInRTB;
            // Stays disabled until RunWorkerCompleted, so a second click cannot call
            // RunWorkerAsync on a busy worker, which throws.
            btnRepair.Enabled = false;
            objProgressReport.Show(this);
            // The path is read here on the UI thread and passed as the worker's argument; an empty
            // box is passed on unchanged.
            RecoveryThread.RunWorkerAsync(txtFilePath.Text);
        }

        /// <summary>
        /// The preview goes on while this handler is subscribed; closing the window removes it.
        /// </summary>
        private void stopDisplayInRTB()
        {
        }

        private void RecoveryThread_DoWork(object sender, DoWorkEventArgs e)
        {
            objRepairDocx.loadDocxFile((string)e.Argument);
            // Cancellation is checked only after loading returns: it skips the preview but does
            // not cut loading short.
            if (RecoveryThread.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            objRepairDocx.DisplayTextInRichTxtBox();
        }

        private void RecoveryThread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // pbStage's Maximum is 4, so the reported value is a stage count from 0 to 4, not a
            // percent.
            objProgressReport.pbStage.Value = e.ProgressPercentage;
        }

        private void RecoveryThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            objProgressReport.Close();
            btnRepair.Enabled = true;
            if (e.Cancelled)
            {
                Util.ShowAlert(ConfigurationManager.Title, Messages.UNABLE_TO_RECOVER_THE_FILE_DATA_MISSING);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (bIsDemoVersion)
            {
                Util.ShowAlert(ConfigurationManager.Title, Messages.PURCHASE_FULL_VERSION);
                return;
            }
            // Nothing is saved until a Repair has run; cancelling the folder dialog also ends
            // here.
            if (objRepairDocx == null || dlgSaveFolder.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            bSaveAsRtf = rbtnRtfFile.Checked;
            objSaveProgressForm = new SaveProgressForm();
            objSaveProgressForm.objRepairDocx = objRepairDocx;
            // The worker starts first because ShowDialog blocks until
            // SaveThread_RunWorkerCompleted closes the dialog.
            SaveThread.RunWorkerAsync(dlgSaveFolder.SelectedPath);
            objSaveProgressForm.ShowDialog(this);
        }

        private void SaveThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (bSaveAsRtf)
            {
                objRepairDocx.createRTFDocument((string)e.Argument);
            }
            else
            {
                objRepairDocx.saveAsDocxFile((string)e.Argument);
            }
        }

        private void SaveThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            objSaveProgressForm.Close();
            Util.ShowAlert(ConfigurationManager.Title, bSaveAsRtf ? Messages.SAVE_AS_RTF_SUCCESSFULL : Messages.FILE_RECOVERED_SAVED);
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (MessageBox.Show(this, Messages.CLOSE_CONFIRM, ConfigurationManager.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                e.Cancel = true;
            }
            else if (objRepairDocx != null)
            {
                // Reached only when the user confirmed closing and a Repair has created
                // objRepairDocx.
                objRepairDocx.m_evtStopDisplayInRTB -= stopDisplayInRTB;
            }
        }
    }
}
