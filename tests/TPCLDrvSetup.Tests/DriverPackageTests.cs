/*
 * Covers the driver package installer step. The installer runs with /o unless an uninstall entry
 * with the package's ProductGuid is registered. It is found beside TPCLDrvSetup.exe when the start
 * folder lacks it. A missing installer, or one with a non-zero exit code, makes the run end in
 * Error Complete.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace TPCLDrvSetup.Tests
{
    public class DriverPackageTests
    {
        [Fact]
        public void InstallerRunsWithSlashOUnlessThePackageIsRegistered()
        {
            var run = new SetupRun(true);
            string log = run.Run(SetupRun.Setup(""));
            Assert.Contains("Start Process:DriverSetup.exe /o", log);
            Assert.Equal("Complete", SetupRun.Outcome(log));

            // This key under Wow6432Node, holding this ProductGuid, marks the package as
            // installed, so the second run skips the installer.
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\LabelDriver"))
            {
                key.SetValue("ProductGuid", "{DF85A0FB-329A-4DD4-B8F9-EDC10BB5297B}");
                key.Flush();
            }
            log = run.Run(SetupRun.Setup(""));
            Assert.Contains("TPCL Printer Driver already installed.", log);
            Assert.DoesNotContain("Start Process:DriverSetup.exe", log);
            Assert.Equal("Complete", SetupRun.Outcome(log));
        }

        [Fact]
        public void InstallerBesideTheExeIsRunFromThere()
        {
            var run = new SetupRun(true);
            File.Delete(Path.Combine(run.Folder, "DriverSetup.exe"));
            string log = run.Run(SetupRun.Setup(""));
            Assert.Contains("ExitCode:0", log);
            Assert.Equal("Complete", SetupRun.Outcome(log));
        }

        [Fact]
        public void MissingOrFailingInstallerEndsInError()
        {
            var run = new SetupRun(true);
            string log = run.Run(SetupRun.Setup("", "Missing.exe"));
            Assert.Contains("Not Found:Missing.exe", log);
            Assert.Equal("Error Complete", SetupRun.Outcome(log));

            // WriteScript makes an executable shell script that exits with 2, which the log
            // reports as ExitCode:2.
            SetupRun.WriteScript(Path.Combine(run.Folder, "Failing.exe"), "exit 2");
            log = run.Run(SetupRun.Setup("", "Failing.exe"));
            Assert.Contains("ExitCode:2", log);
            Assert.Equal("Error Complete", SetupRun.Outcome(log));
        }
    }
}
