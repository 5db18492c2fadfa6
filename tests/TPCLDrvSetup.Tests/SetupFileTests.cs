/*
 * Checks reading of TPCLDrvSetup.xml. A good file logs XML read End and its Installer, even while
 * another handle holds it open for reading. A missing or unclosed file logs XML read error and
 * ends in Error Complete.
 */
using System.IO;
using Xunit;

namespace TPCLDrvSetup.Tests
{
    public class SetupFileTests
    {
        [Fact]
        public void GoodFileIsReadAndTheInstallerStepStarts()
        {
            var run = new SetupRun(true);
            string log = run.Run(SetupRun.Setup("", "Missing.exe"));
            Assert.Contains("XML read End", log);
            Assert.Contains("Installer:Missing.exe", log);
            Assert.DoesNotContain("XML read error", log);

            // A file that only allows reading, such as one open in another reader, is read too.
            string setup = Path.Combine(run.Folder, "TPCLDrvSetup.xml");
            using (File.OpenRead(setup))
            using (var form = new MainForm())
                Assert.NotNull(form.ReadXmlDeserialize(setup));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<TPCLDrvSetup><Installer>")]
        public void MissingOrMalformedFileEndsInError(string setupXml)
        {
            // With null, Run deletes the setup file and writes none, so the program finds no file.
            string log = new SetupRun(true).Run(setupXml);
            Assert.Contains("XML read error", log);
            Assert.Equal("Error Complete", SetupRun.Outcome(log));
        }
    }
}
