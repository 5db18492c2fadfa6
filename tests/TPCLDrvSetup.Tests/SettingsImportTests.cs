/*
 * Checks where ssdal.exe is found for the settings import. The ssdal element of the setup file
 * comes first, then the DriverPackage value under the printer's PrinterDriverData key, then
 * windir. A missing settings file is an error.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace TPCLDrvSetup.Tests
{
    public class SettingsImportTests
    {
        private const string Import = " /p \"Shipping Label Printer\" /q settings import \"Label.ini\"";

        [Fact]
        public void SsdalIsTakenFromTheSetupFileElseTheDriverPackageElseWindir()
        {
            var run = new SetupRun(true);
            string log = run.Run(SetupRun.Setup(SetupRun.LanPrinter));
            // With no ssdal element and no DriverPackage value, windir's ssdal.exe runs with the
            // printer name and the settings file.
            Assert.Contains("Start Process:" + run.Windir + @"\ssdal.exe" + Import, log);
            Assert.Equal("Complete", SetupRun.Outcome(log));

            string package = Directory.CreateDirectory(Path.Combine(run.Folder, "package")).FullName;
            // Moving ssdal.exe out of windir leaves the DriverPackage folder as the only place
            // that can supply it.
            File.Move(Path.Combine(run.Windir, "ssdal.exe"), Path.Combine(package, "ssdal.exe"));
            using (var key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\Shipping Label Printer\PrinterDriverData"))
            {
                key.SetValue("DriverPackage", package);
                key.Flush();
            }
            log = run.Run(SetupRun.Setup(SetupRun.LanPrinter));
            Assert.Contains("Start Process:" + package + @"\ssdal.exe" + Import, log);
            Assert.Equal("Complete", SetupRun.Outcome(log));

            string configured = Path.Combine(run.Folder, "ssdal-configured.exe");
            // The file now exists only at the configured path, so the ssdal element passed to
            // Setup is its only source.
            File.Move(Path.Combine(package, "ssdal.exe"), configured);
            log = run.Run(SetupRun.Setup(SetupRun.LanPrinter, ssdal: configured));
            Assert.Contains("Start Process:" + configured + Import, log);
            Assert.Equal("Complete", SetupRun.Outcome(log));
        }

        [Fact]
        public void MissingSettingsFileIsAnError()
        {
            // A settings file that does not exist stops the import before ssdal starts.
            string log = new SetupRun(true).Run(SetupRun.Setup(SetupRun.LanPrinter.Replace("Label.ini", "Missing.ini")));
            Assert.Contains("Not Found:Missing.ini", log);
            Assert.DoesNotContain("ssdal.exe", log);
            Assert.Equal("Error Complete", SetupRun.Outcome(log));
        }
    }
}
