/*
 * Shows a modal information box with one OK button and title as its caption.
 */
namespace PrinoVex.Gadgets
{
	using System.Windows.Forms;

	public static class Util
	{
		public static void ShowAlert(string title, string message)
		{
			MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
