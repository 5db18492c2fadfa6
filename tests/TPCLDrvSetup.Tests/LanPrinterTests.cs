/*
 * Checks a LAN printer. The first run creates the TCP/IP port through Put, which writes a registry
 * key whose HostAddress is read back here, and starts DriverWizard with the name, model and port.
 * A second run finds the port existing, and a model that no INF lists ends in error.
 */
using Microsoft.Win32;
using Xunit;

namespace TPCLDrvSetup.Tests
{
    public class LanPrinterTests
    {
        [Fact]
        public void PortIsCreatedThroughWmiAndDriverWizardAddsThePrinter()
        {
            var run = new SetupRun(true);
            string log = run.Run(SetupRun.Setup(SetupRun.LanPrinter));
            Assert.Contains("Create TCP/IP Port Successfully", log);
            Assert.Contains("DriverWizard.exe install /name:\"Shipping Label Printer\" /model:\"Sample LP-100\" /port:\"IP_127.0.0.1\"", log);
            Assert.Equal("Complete", SetupRun.Outcome(log));
            using (var port = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Monitors\Standard TCP/IP Port\Ports\IP_127.0.0.1"))
                Assert.Equal("127.0.0.1", port.GetValue("HostAddress"));

            // The key written by the first run remains, so this run reports the port as existing.
            log = run.Run(SetupRun.Setup(SetupRun.LanPrinter));
            Assert.Contains("IP_127.0.0.1 already exists", log);
            Assert.Equal("Complete", SetupRun.Outcome(log));
        }

        [Fact]
        public void ModelThatNoOemInfListsIsInvalid()
        {
            string log = new SetupRun(true).Run(SetupRun.Setup(SetupRun.LanPrinter.Replace("Sample LP-100", "Sample LP-999")));
            Assert.Contains("Invalid Model:Sample LP-999", log);
            Assert.Equal("Error Complete", SetupRun.Outcome(log));
        }
    }
}
