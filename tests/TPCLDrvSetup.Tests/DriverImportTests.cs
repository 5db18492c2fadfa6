/*
 * Checks that setup imports the driver's INF when no OEM INF lists the model. An unrelated
 * oem0.inf is present, so TECDRVIn.exe starts and the sample INF lands as oem1.inf, after which
 * the model check passes.
 */
using System.IO;
using Xunit;

namespace TPCLDrvSetup.Tests
{
    public class DriverImportTests
    {
        [Fact]
        public void DriverIsImportedWhenNoOemInfListsItAndItsModelIsThenFound()
        {
            var run = new SetupRun(false);
            File.WriteAllText(Path.Combine(run.Windir, "inf", "oem0.inf"), "[Version]\nProvider=Other\n");
            string settings = Path.Combine(run.Folder, "Label.ini");
            // The settings file is given by its full path rather than the bare name.
            string log = run.Run(SetupRun.Setup(SetupRun.LanPrinter.Replace("\"Label.ini\"", "\"" + settings + "\"")));

            Assert.Contains("Start Process:" + SetupRun.InstallDir + "TECDRVIn.exe", log);
            Assert.Equal(File.ReadAllText(SetupRun.InstallDir + "SampleLabel.inf"), File.ReadAllText(Path.Combine(run.Windir, "inf", "oem1.inf")));
            Assert.DoesNotContain("Invalid Model", log);
            Assert.Equal("Complete", SetupRun.Outcome(log));
        }
    }
}
