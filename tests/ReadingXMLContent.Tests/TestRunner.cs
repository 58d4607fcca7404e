using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Xunit.Abstractions;
using Xunit.Runners;

namespace ReadingXMLContent.Tests
{
    /// <summary>
    /// Runs the tests in this folder, so that Application.StartupPath is where the build puts
    /// Images and Sample DocxFiles, as beside the program. Each test runs in a process of its own,
    /// as the program does: Mono's WinForms serves one UI thread a process, and its message loop
    /// does not always end when the window of a run has closed.
    /// </summary>
    static class TestRunner
    {
        static int Main(string[] args)
        {
            if (args.Length == 1)
            {
                Run(test => test.UniqueID == args[0]);
                return 0;
            }
            List<string> tests = new List<string>();
            Run(test => { tests.Add(test.UniqueID); return false; });
            int passed = 0;
            foreach (string test in tests)
            {
                if (RunAlone(test) || RunAlone(test))
                {
                    passed++;
                }
            }
            Console.WriteLine(passed + " passed, " + (tests.Count - passed) + " failed");
            return passed == tests.Count ? 0 : 1;
        }

        /// <summary>
        /// Runs one test in a child process and tells whether it passed. A failed test is run a
        /// second time, as Mono's WinForms now and then fails inside itself (seen: a TextBox's
        /// text cache adding a key twice).
        /// </summary>
        private static bool RunAlone(string test)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(TestRunner).Assembly.Location + "\" " + test) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process child = Process.Start(start))
            {
                // The test's last line gives its result, and the child is then ended: Mono's
                // WinForms does not always let such a process end by itself.
                string result = null;
                Task.Run(() =>
                {
                    string line;
                    while (result == null && (line = child.StandardOutput.ReadLine()) != null)
                    {
                        Console.WriteLine(line);
                        if (line.StartsWith("Passed ") || line.StartsWith("FAILED "))
                        {
                            result = line;
                        }
                    }
                }).Wait(120000);
                if (!child.HasExited)
                {
                    child.Kill();
                }
                if (result == null)
                {
                    Console.WriteLine("FAILED (no result) " + test);
                }
                return result != null && result.StartsWith("Passed ");
            }
        }

        /// <summary>
        /// Runs the tests that the filter takes, a line for each.
        /// </summary>
        private static void Run(Func<ITestCase, bool> filter)
        {
            using (ManualResetEvent finished = new ManualResetEvent(false))
            using (AssemblyRunner runner = AssemblyRunner.WithoutAppDomain(typeof(TestRunner).Assembly.Location))
            {
                runner.TestCaseFilter = filter;
                runner.OnTestPassed = info => Console.WriteLine("Passed " + info.TestDisplayName);
                runner.OnTestFailed = info => Console.WriteLine(info.ExceptionMessage + Environment.NewLine + info.ExceptionStackTrace + Environment.NewLine + "FAILED " + info.TestDisplayName);
                runner.OnExecutionComplete = info => finished.Set();
                runner.Start(parallel: false);
                finished.WaitOne();
                while (runner.Status != AssemblyRunnerStatus.Idle)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
