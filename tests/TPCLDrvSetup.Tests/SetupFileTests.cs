using Xunit;

namespace TPCLDrvSetup.Tests
{
    public class SetupFileTests
    {
        [Fact]
        public void GoodFileIsReadAndTheInstallerStepStarts()
        {
            string log = new SetupRun(true).Run(SetupRun.Setup("", "Missing.exe"));
            Assert.Contains("XML read End", log);
            Assert.Contains("Installer:Missing.exe", log);
            Assert.DoesNotContain("XML read error", log);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<TPCLDrvSetup><Installer>")]
        public void MissingOrMalformedFileEndsInError(string setupXml)
        {
            string log = new SetupRun(true).Run(setupXml);
            Assert.Contains("XML read error", log);
            Assert.Equal("Error Complete", SetupRun.Outcome(log));
        }
    }
}
