using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

// Every test sets the environment of the whole process and shares the install folder, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TPCLDrvSetup.Tests
{
    /// <summary>
    /// A new machine for a test: a start folder holding the installer stand-in and Label.ini, the
    /// stand-ins of stubs/ in INSTALLDIR and in a new windir, and an empty registry. Run starts
    /// TPCLDrvSetup.exe in the start folder and returns what it added to the log file.
    /// </summary>
    internal sealed class SetupRun
    {
        internal static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
        // Every test shares this folder and fills it anew.
        internal static readonly string InstallDir = NewFolder() + "/";
        internal const string LanPrinter = "<Printer Model=\"Sample LP-100\" FriendlyName=\"Shipping Label Printer\" SettingFile=\"Label.ini\">"
            + "<PrinterPort Name=\"IP_127.0.0.1\" HostAddress=\"127.0.0.1\" PortNumber=\"9100\">LAN</PrinterPort></Printer>";

        internal readonly string Folder = NewFolder();
        internal readonly string Windir = NewFolder();

        static SetupRun()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
            Environment.SetEnvironmentVariable("INSTALLDIR", InstallDir);
        }

        internal SetupRun(bool importedDriver)
        {
            foreach (string file in Directory.GetFiles(InstallDir))
                File.Delete(file);
            foreach (string file in Directory.GetFiles(Path.Combine(Stubs, "installdir")))
                File.Copy(file, InstallDir + Path.GetFileName(file));
            File.Copy(Path.Combine(Stubs, "windir", "ssdal.exe"), Path.Combine(Windir, "ssdal.exe"));
            File.Copy(Path.Combine(Stubs, "DriverSetup.exe"), Path.Combine(Folder, "DriverSetup.exe"));
            File.WriteAllText(Path.Combine(Folder, "Label.ini"), "[Settings]\n");
            Directory.CreateDirectory(Path.Combine(Windir, "inf"));
            if (importedDriver)
                File.Copy(InstallDir + "SampleLabel.inf", Path.Combine(Windir, "inf", "oem0.inf"));
            Environment.SetEnvironmentVariable("windir", Windir);
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
            Registry.LocalMachine.DeleteSubKeyTree("SYSTEM", false);
        }

        internal static string Setup(string printers, string installer = "DriverSetup.exe", string ssdal = null)
        {
            return "<TPCLDrvSetup><Installer>" + installer + "</Installer>" + (ssdal == null ? "" : "<ssdal>" + ssdal + "</ssdal>")
                + "<Printers>" + printers + "</Printers></TPCLDrvSetup>";
        }

        /// <summary>The message of the log's last line: Complete, Error Complete or Cancel Complete.</summary>
        internal static string Outcome(string log)
        {
            string last = log.TrimEnd().Split('\n').Last();
            return last.Substring(last.IndexOf(',') + 1).TrimEnd('\r');
        }

        internal static void WriteScript(string path, string body)
        {
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }

        internal string Run(string setupXml)
        {
            File.Delete(Path.Combine(Folder, "TPCLDrvSetup.xml"));
            if (setupXml != null)
                File.WriteAllText(Path.Combine(Folder, "TPCLDrvSetup.xml"), setupXml);
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TPCLDrvSetup.log");
            long start = File.Exists(log) ? new FileInfo(log).Length : 0;
            var program = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TPCLDrvSetup.exe"));
            program.UseShellExecute = false;
            program.WorkingDirectory = Folder;
            using (var run = Process.Start(program))
            {
                bool closed = run.WaitForExit(60000);
                if (!closed)
                    run.Kill();
                Assert.True(closed, "the window did not close");
            }

            using (var fs = new FileStream(log, FileMode.Open, FileAccess.Read))
            {
                fs.Seek(start, SeekOrigin.Begin);
                return new StreamReader(fs).ReadToEnd();
            }
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
