/*
 * Starts the Windows Forms app: it loads configuration, then shows an alert and exits if another
 * process with the same name is running, otherwise it runs MainForm.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using ReadingXMLContent.Properties;
using PrinoVex.Gadgets;

namespace ReadingXMLContent
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			ConfigurationManager.ReadConfigFile();

			if (CheckIfAppRunning())
			{
				Util.ShowAlert(ConfigurationManager.Title,
					Messages.ANOTHER_INSTANCE_RUNNING_ALERT);
			}
			else
			{
				Application.Run(new MainForm());
			}
		}
		
		/// <summary>
		/// CheckIfAppRunning
		/// </summary>
		/// <returns>boolean</returns>
		private static bool CheckIfAppRunning()
		{
			try
			{
				string sProcessName = Process.GetCurrentProcess().ProcessName;
				Process[] pProcesses = Process.GetProcessesByName(sProcessName);
				// The current process is in this list too, so only a count above one means another
				// instance.
				if (pProcesses.Length > 1)
				{
					return true;
				}
				return false;
			}
			catch
			{
				// If process lookup fails, the app starts as if no other instance existed.
				return false;
			}
		}
	}
}
