using System.Windows.Forms;

namespace ReadingXMLContent
{
    /// <summary>
    /// Shows how far loading has got: its bar moves through the four stages that
    /// RepairDocx.loadDocxFile reports.
    /// </summary>
    public partial class ProgressReport : Form
    {
        public ProgressReport()
        {
            InitializeComponent();
        }
    }
}
