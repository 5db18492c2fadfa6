using Xunit;

namespace TPCLDrvSetup.Tests
{
    public class SetupFileTests
    {
        [Fact]
        public void GoodFileIsReadAndTheInstallerStepStarts()
        {
            string log = SetupRun.Run("<TPCLDrvSetup><Installer>Missing.exe</Installer><Printers/></TPCLDrvSetup>");
            Assert.Contains("XML read End", log);
            Assert.Contains("Installer:Missing.exe", log);
            Assert.DoesNotContain("XML read error", log);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<TPCLDrvSetup><Installer>")]
        public void MissingOrMalformedFileEndsInError(string setupXml)
        {
            string log = SetupRun.Run(setupXml);
            Assert.Contains("XML read error", log);
            Assert.Contains("Error Complete", log);
            Assert.DoesNotContain("XML read End", log);
        }
    }
}
