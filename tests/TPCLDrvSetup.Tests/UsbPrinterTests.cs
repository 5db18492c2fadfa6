/*
 * Runs setup for a USB printer whose Enum key already exists, so USBDetectForm finds port USB001
 * on its first timer tick and installs at once. It checks the DriverWizard arguments, the logged
 * port and the settings import. A DriverWizard exiting 1 gives Printer install error and Error
 * Complete.
 */
using Microsoft.Win32;
using Xunit;

namespace TPCLDrvSetup.Tests
{
    public class UsbPrinterTests
    {
        private const string UsbPrinter = "<Printer Model=\"Sample LP-200\" FriendlyName=\"Desk Label Printer\" SettingFile=\"Label.ini\"><PrinterPort>USB</PrinterPort></Printer>";

        /// <summary>The key Windows creates when the printer is plugged in.</summary>
        private static void ConnectPrinter()
        {
            // The instance name ends in USB001, which the form's regex takes as the port. Close
            // releases the key that CreateSubKey opened.
            Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Enum\USBPRINT\SampleLP-200C3D4\7&1A2B3C4D&0&USB001").Close();
        }

        [Fact]
        public void ConnectedPrinterIsInstalledOnItsUsbPort()
        {
            var run = new SetupRun(true);
            ConnectPrinter();
            string log = run.Run(SetupRun.Setup(UsbPrinter));
            Assert.Contains("DriverWizard.exe install /name:\"Desk Label Printer\" /model:\"Sample LP-200\" /port:\"USB001\"", log);
            Assert.Contains("Assigned port:USB001", log);
            Assert.Contains("/p \"Desk Label Printer\" /q settings import \"Label.ini\"", log);
            Assert.Equal("Complete", SetupRun.Outcome(log));
        }

        [Fact]
        public void FailingDriverWizardEndsInError()
        {
            var run = new SetupRun(true);
            ConnectPrinter();
            // The shared install folder is refilled by each SetupRun, so overwriting
            // DriverWizard.exe with a script that exits 1 affects only this test. It makes
            // InstallPrinter return false.
            SetupRun.WriteScript(SetupRun.InstallDir + "DriverWizard.exe", "exit 1");
            string log = run.Run(SetupRun.Setup(UsbPrinter));
            Assert.Contains("ExitCode:1", log);
            Assert.Contains("Printer install error.", log);
            Assert.Equal("Error Complete", SetupRun.Outcome(log));
        }
    }
}
