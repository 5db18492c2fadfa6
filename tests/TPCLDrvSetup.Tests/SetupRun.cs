using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Every run changes the current folder and the environment of the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TPCLDrvSetup.Tests
{
    /// <summary>
    /// Runs the program as Program.Main does, from a new folder holding the given setup file, and
    /// returns what the run added to the log file.
    /// </summary>
    internal static class SetupRun
    {
        // Mono's WinForms posts BackgroundWorker completions to the first UI thread it saw, so
        // every run uses this one thread, as a program's single UI thread would be.
        private static readonly BlockingCollection<ManualResetEvent> runs = new BlockingCollection<ManualResetEvent>();

        static SetupRun()
        {
            var ui = new Thread(() =>
            {
                foreach (var done in runs.GetConsumingEnumerable())
                {
                    Application.Run(new MainForm());
                    done.Set();
                }
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
        }

        internal static string Run(string setupXml)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            if (setupXml != null)
                File.WriteAllText(Path.Combine(folder, "TPCLDrvSetup.xml"), setupXml);
            Environment.CurrentDirectory = folder;

            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TPCLDrvSetup.log");
            long start = File.Exists(log) ? new FileInfo(log).Length : 0;
            var done = new ManualResetEvent(false);
            runs.Add(done);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)), "the window did not close");

            using (var fs = new FileStream(log, FileMode.Open, FileAccess.Read))
            {
                fs.Seek(start, SeekOrigin.Begin);
                return new StreamReader(fs).ReadToEnd();
            }
        }
    }
}
