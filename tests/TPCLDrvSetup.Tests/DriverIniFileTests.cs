/*
 * Tests how TPCLDrvIniFile parses INF text. Read writes the text to a temp file and asserts that
 * ReadIniFile succeeds. The facts probe hardware ID lookup and the section and key rules, and,
 * through whole setup runs, which OEM INFs count by their Provider.
 */
using System.IO;
using Xunit;

namespace TPCLDrvSetup.Tests
{
    public class DriverIniFileTests
    {
        private static TPCLDrvIniFile Read(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            var ini = new TPCLDrvIniFile(path);
            Assert.True(ini.ReadIniFile());
            return ini;
        }

        [Fact]
        public void HardwareIdIsFoundInEitherFormatInDecoratedAndUndecoratedSections()
        {
            // Three model lines: a plain one, one with a compatible ID after the hardware ID, and
            // one in the NTamd64-decorated section whose ID carries an =value suffix that the
            // lookup drops.
            var ini = Read("[Manufacturer]\n\"TEC\"=TEC,NTamd64\n"
                + "[TEC]\n\"Plain LP\"=PlainLP,USBPRINT\\PlainLP1234,PlainLP1234\n\"Compat LP\"=CompatLP,USBPRINT\\CompatLP5678,CompatLP5678,GenericLP\n"
                + "[TEC.NTamd64]\n\"Vid LP\"=VidLP,USBPRINT\\VID_0E8C&PID_007A&TMSEL_28230528=28230528,general\n");
            Assert.Equal(@"USBPRINT\PlainLP1234", ini.GetUSBHardwareID("Plain LP"));
            Assert.Equal(@"USBPRINT\CompatLP5678", ini.GetUSBHardwareID("Compat LP"));
            Assert.Equal(@"USBPRINT\VID_0E8C&PID_007A&TMSEL_28230528", ini.GetUSBHardwareID("Vid LP"));
            Assert.Equal("", ini.GetUSBHardwareID("Other LP"));
        }

        [Fact]
        public void OnlyWholeBracketLinesStartSectionsAndOnlyLinesInASectionHoldKeys()
        {
            // Early LP comes before any section, so it is no key. " [Indented]" starts with a
            // space, so it opens no section, leaving Late LP in Version. The line without '=' is
            // skipped.
            var ini = Read("\"Early LP\"=Early\n[Version]\nProvider=TEC\n [Indented]\nno equals sign\n\"Late LP\"=Late\n");
            Assert.False(ini.CheckModelName("Early LP"));
            Assert.Equal("Late", ini["Version", "\"Late LP\"", ""]);
            Assert.Null(ini["Indented", "\"Late LP\""]);
        }

        [Fact]
        public void OnlyOemInfsFromTheDriversProviderAreRead()
        {
            var run = new SetupRun(false);
            string inf = File.ReadAllText(SetupRun.InstallDir + "SampleLabel.inf");
            // An oem0.inf naming this provider counts as listing the model, so no import starts.
            File.WriteAllText(Path.Combine(run.Windir, "inf", "oem0.inf"), inf.Replace("Provider=TEC", "Provider=Seagull Scientific"));
            string log = run.Run(SetupRun.Setup(SetupRun.LanPrinter));
            Assert.DoesNotContain("TECDRVIn.exe", log);
            Assert.Equal("Complete", SetupRun.Outcome(log));

            // With the provider changed to tec, the INF no longer counts, so the import runs.
            File.WriteAllText(Path.Combine(run.Windir, "inf", "oem0.inf"), inf.Replace("Provider=TEC", "Provider=tec"));
            log = run.Run(SetupRun.Setup(SetupRun.LanPrinter));
            Assert.Contains("Start Process:" + SetupRun.InstallDir + "TECDRVIn.exe", log);
        }
    }
}
