/*
 * Exercises AssessmentUploaderService on real folders: checking that a report zip exists, building
 * the zip, deleting temporary folders and cleaning up results. Each test works in fresh temp
 * folders from TestFolders. The tests that read the wizard's log folder use the roaming
 * application-data path, which TestFolders redirects for the whole run.
 */
using System.IO;
using Microsoft.Practices.Prism.Events;
using Xunit;
using Zenletia.AssessmentWizard.Services;
using Zenletia.AssessmentWizard.Utilities;

namespace Zenletia.AssessmentWizard.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so these tests and SettingHelperTests
    /// never use the shared application-data folder at the same moment.
    /// </summary>
    [Collection("Application data")]
    public class AssessmentUploaderServiceTests
    {
        private readonly AssessmentUploaderService uploader = new AssessmentUploaderService(new AssessmentBuilder(new EventAggregator()));

        private static string LogFolder
        {
            get { return Path.Combine(TestFolders.ApplicationData, "Mobilize.Net", "AssessmentWizard"); }
        }

        [Fact]
        public void AnAssessmentCanBeUploadedOnlyWithAZipAndAName()
        {
            string output = TestFolders.Create();
            bool canExecute;

            // No zip exists yet under ZippedReport, so the upload cannot go ahead.
            uploader.ValidatedAssessmentFile(out canExecute, "App", output);
            Assert.False(canExecute);

            TestFolders.WriteFile(output, Path.Combine("ZippedReport", "Assessment-App.zip"));
            uploader.ValidatedAssessmentFile(out canExecute, "App", output);
            Assert.True(canExecute);
            // The zip alone is not enough; an empty assessment name also blocks the upload.
            uploader.ValidatedAssessmentFile(out canExecute, string.Empty, output);
            Assert.False(canExecute);
        }

        [Fact]
        public void TheReportZipLeavesOutTheScratchFilesOfEveryScanner()
        {
            string output = TestFolders.Create();
            TestFolders.WriteFile(output, Path.Combine("CSharp", "Report", "Summary.html"), "summary");
            TestFolders.WriteFile(output, Path.Combine("CSharp", "TmpWorkDir", "scratch.tmp"));
            TestFolders.WriteFile(output, Path.Combine("Others", "TmpWorkDir", "scratch.tmp"));
            string target = TestFolders.Create();

            // The usage event reported after the zip is made needs WPF, which does not run here.
            Record.Exception(() => uploader.GenerateAssessmentZip(Path.Combine(TestFolders.Create(), "App.sln"), output));
            // The zip is written under ZippedReport in the output folder and must be the only file
            // there; it is unpacked so its contents can be checked.
            new CompressFileUtil().Descompress(Assert.Single(Directory.GetFiles(Path.Combine(output, "ZippedReport"))), target);

            Assert.Equal("summary", File.ReadAllText(Path.Combine(target, "CSharp", "Report", "Summary.html")));
            // The TmpWorkDir contents of both scanners stay out of the archive, while the Report
            // folder goes in.
            Assert.Empty(Directory.GetFiles(target, "scratch.tmp", SearchOption.AllDirectories));
        }

        [Fact]
        public void DeleteTempFilesKeepsTheZipUnlessAskedToDeleteIt()
        {
            string output = TestFolders.Create();
            TestFolders.WriteFile(output, Path.Combine("TmpWorkDir", "scratch.tmp"));
            TestFolders.WriteFile(output, Path.Combine("ZippedReport", "Assessment-App.zip"));

            // Without the second argument only the scratch folder is removed, and the zip stays.
            uploader.DeleteTempFiles(output);
            Assert.False(Directory.Exists(Path.Combine(output, "TmpWorkDir")));
            Assert.True(Directory.Exists(Path.Combine(output, "ZippedReport")));

            uploader.DeleteTempFiles(output, true);
            Assert.False(Directory.Exists(Path.Combine(output, "ZippedReport")));
        }

        [Fact]
        public void CleaningMovesTheWizardLogsIntoTheInputFolderAndDeletesTheResults()
        {
            string output = TestFolders.Create();
            string input = TestFolders.Create();
            TestFolders.WriteFile(output, "Summary.html");
            TestFolders.WriteFile(LogFolder, "AssessmentWizard.log", "log");

            // The log folder is moved into a single subfolder under AWLogs in the input folder,
            // and the output folder is deleted.
            uploader.CleanAssessmentWizardResults(output, input, true);

            Assert.False(Directory.Exists(output));
            Assert.False(Directory.Exists(LogFolder));
            string copy = Assert.Single(Directory.GetDirectories(Path.Combine(input, "AWLogs")));
            Assert.Equal("log", File.ReadAllText(Path.Combine(copy, "AssessmentWizard.log")));
        }

        [Fact]
        public void CleaningWithoutAnInputFolderLeavesTheLogs()
        {
            string output = TestFolders.Create();
            TestFolders.WriteFile(LogFolder, "AssessmentWizard.log");

            // With an empty input folder there is nowhere to move the logs, so they stay where
            // they were, but the output folder is still removed.
            uploader.CleanAssessmentWizardResults(output, string.Empty, true);

            Assert.False(Directory.Exists(output));
            Assert.True(File.Exists(Path.Combine(LogFolder, "AssessmentWizard.log")));
        }
    }
}
