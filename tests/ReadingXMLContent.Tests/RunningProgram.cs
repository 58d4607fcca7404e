using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ReadingXMLContent.Tests
{
    /// <summary>
    /// Runs the program as a user starts it, through its Main on a UI thread of its own, and works
    /// its window and message boxes from the test's thread.
    /// </summary>
    static class RunningProgram
    {
        /// <summary>
        /// As at a real start, the UI thread begins with no synchronization context of the test's.
        /// </summary>
        public static MainForm Start()
        {
            Thread ui = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(null);
                typeof(MainForm).Assembly.EntryPoint.Invoke(null, null);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            return WaitFor(() => Application.OpenForms.OfType<MainForm>().FirstOrDefault(form => form.Visible));
        }

        public static T OnUi<T>(MainForm form, Func<T> action)
        {
            return (T)form.Invoke(action);
        }

        /// <summary>
        /// Types the path, clicks Repair and waits until the run has ended.
        /// </summary>
        public static void Repair(MainForm form, string docxPath)
        {
            OnUi(form, () => { form.txtFilePath.Text = docxPath; form.btnRepair.PerformClick(); return 0; });
            WaitFor(() => OnUi(form, () => form.RecoveryThread.IsBusy) ? null : form);
        }

        /// <summary>
        /// Waits for a message box, clicks its button named so and returns the box's caption.
        /// </summary>
        public static string Answer(string button)
        {
            Form box = WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == "MessageBoxForm"));
            return (string)box.Invoke((Func<string>)(() =>
            {
                box.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == button).PerformClick();
                return box.Text;
            }));
        }

        public static T WaitFor<T>(Func<T> find) where T : class
        {
            for (int i = 0; i < 300; i++)
            {
                T found = find();
                if (found != null)
                {
                    return found;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException();
        }
    }
}
