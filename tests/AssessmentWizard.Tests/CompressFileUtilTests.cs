/*
 * Checks CompressFileUtil: a round trip through Compress and Descompress, where the archive lands
 * for each form of the zip argument, and how GetZipFile picks a zip from a folder.
 */
using System;
using System.IO;
using Xunit;
using Zenletia.AssessmentWizard.Utilities;

namespace Zenletia.AssessmentWizard.Tests
{
    public class CompressFileUtilTests
    {
        private readonly CompressFileUtil compressFileUtil = new CompressFileUtil();

        [Fact]
        public void ZipsAFoldersContentAndExtractsItAgain()
        {
            string source = TestFolders.Create();
            TestFolders.WriteFile(source, "Summary.html", "summary");
            TestFolders.WriteFile(source, Path.Combine("CSharp", "report.txt"), "report");
            string zip = Path.Combine(TestFolders.Create(), "ZippedReport", "Assessment-App.zip");
            string target = TestFolders.Create();

            // The trailing * archives the folder's contents, so Summary.html sits at the archive
            // root rather than under the temp folder's name; the ZippedReport folder does not
            // exist before this call.
            compressFileUtil.Compress(Path.Combine(source, "*"), zip, "App");
            compressFileUtil.Descompress(zip, target);

            Assert.Equal("summary", File.ReadAllText(Path.Combine(target, "Summary.html")));
            Assert.Equal("report", File.ReadAllText(Path.Combine(target, "CSharp", "report.txt")));
        }

        [Fact]
        public void AnArchiveLandsInTheOutputFolderOrAtTheZipPathGiven()
        {
            string source = TestFolders.Create();
            TestFolders.WriteFile(source, "Summary.html", "summary");
            string output = TestFolders.Create();

            // Without a zip name the archive is named after the input's folder, inside the output.
            compressFileUtil.Compress(Path.Combine(source, "*"), output);
            Assert.StartsWith(Path.GetFileName(source), Path.GetFileName(Assert.Single(Directory.GetFiles(output))));

            // A relative zip path is taken from the tool's folder, as 7za runs there.
            string relative = Path.GetRandomFileName() + ".zip";
            compressFileUtil.Compress(Path.Combine(source, "*"), relative);
            string archive = Path.Combine(Path.GetDirectoryName(typeof(CompressFileUtil).Assembly.Location), relative);
            Assert.True(File.Exists(archive));
            File.Delete(archive);
        }

        [Fact]
        public void GetZipFileTakesTheNewestFileAndIsEmptyWithoutOne()
        {
            string folder = TestFolders.Create();
            // An empty folder and a folder that does not exist both give an empty string rather
            // than an exception.
            Assert.Equal(string.Empty, compressFileUtil.GetZipFile(folder));
            Assert.Equal(string.Empty, compressFileUtil.GetZipFile(Path.Combine(folder, "missing")));

            string older = TestFolders.WriteFile(folder, "older.zip");
            string newer = TestFolders.WriteFile(folder, "newer.zip");
            // Creation times are set a day apart after both files are written, so the choice rests
            // on creation time and not on the order of writing.
            File.SetCreationTime(older, DateTime.Now.AddDays(-1));
            File.SetCreationTime(newer, DateTime.Now.AddDays(1));

            Assert.Equal(newer, compressFileUtil.GetZipFile(folder));
        }
    }
}
