using System;
using System.Windows.Forms;

namespace ReadingXMLContent
{
    /// <summary>
    /// Shown while a save runs; Stop asks the running save to end.
    /// </summary>
    public partial class SaveProgressForm : Form
    {
        internal RepairDocx objRepairDocx;

        public SaveProgressForm()
        {
            InitializeComponent();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            objRepairDocx.StopSaving();
        }
    }
}
