/*
 * Checks the folder helpers in FilesManagement on temp folders: recursive deletion, probing for
 * write access, the copy helpers, and how an assessment name is taken from a path.
 */
using System.IO;
using Xunit;
using Zenletia.AssessmentWizard.Utilities;

namespace Zenletia.AssessmentWizard.Tests
{
    public class FilesManagementTests
    {
        private readonly FilesManagement filesManagement = new FilesManagement();

        [Fact]
        public void DeleteDirectoryRemovesNestedFoldersAndReadOnlyFiles()
        {
            string folder = TestFolders.Create();
            string file = TestFolders.WriteFile(folder, Path.Combine("a", "b", "report.txt"));
            // The file is made read-only, so the test shows that DeleteDirectory removes it too,
            // three levels down.
            File.SetAttributes(file, FileAttributes.ReadOnly);

            filesManagement.DeleteDirectory(folder);

            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void ForceDeleteDirectoryIgnoresAMissingFolder()
        {
            // Passes as long as no exception is thrown for a folder that does not exist.
            filesManagement.ForceDeleteDirectory(Path.Combine(TestFolders.Create(), "gone"));
        }

        [Fact]
        public void HasWriteAccessProbesFoldersAndTheFolderOfAFileAndLeavesNothingBehind()
        {
            string folder = TestFolders.Create();
            string solution = TestFolders.WriteFile(folder, "App.sln");

            Assert.True(filesManagement.HasWriteAccessToFolder(folder));
            // Given a file path, the probe tests the file's folder.
            Assert.True(filesManagement.HasWriteAccessToFolder(solution));
            // The probe leaves nothing behind: App.sln is still the only entry.
            Assert.Single(Directory.GetFileSystemEntries(folder));
            Assert.False(filesManagement.HasWriteAccessToFolder(Path.Combine(folder, "missing")));
            Assert.False(filesManagement.HasWriteAccessToFolder(string.Empty));
            // Missing, empty and null paths all report no access instead of throwing.
            Assert.False(filesManagement.HasWriteAccessToFolder(null));
        }

        [Fact]
        public void CopyFolderCopiesTopLevelFilesOnlyAndOverwrites()
        {
            string source = TestFolders.Create();
            string target = Path.Combine(TestFolders.Create(), "copy");
            TestFolders.WriteFile(source, "a.log", "new");
            TestFolders.WriteFile(source, Path.Combine("sub", "b.log"));
            TestFolders.WriteFile(target, "a.log", "old");

            // Only files directly in the source folder are copied, and a file of the same name in
            // the target is replaced.
            filesManagement.CopyFolder(source, target);

            Assert.Equal("new", File.ReadAllText(Path.Combine(target, "a.log")));
            Assert.False(Directory.Exists(Path.Combine(target, "sub")));
        }

        [Fact]
        public void CopyResultsFolderNeverOverwritesAnEarlierCopy()
        {
            string source = Path.Combine(TestFolders.Create(), "Results");
            string target = TestFolders.Create();
            TestFolders.WriteFile(source, "Summary.html");

            filesManagement.CopyResultsFolder(source, target);
            filesManagement.CopyResultsFolder(source, target);
            // Each copy after the first gets the next free suffix: Results, then Results(1), then
            // Results(2).
            filesManagement.CopyResultsFolder(source, target);

            Assert.True(File.Exists(Path.Combine(target, "Results", "Summary.html")));
            Assert.True(File.Exists(Path.Combine(target, "Results(1)", "Summary.html")));
            Assert.True(File.Exists(Path.Combine(target, "Results(2)", "Summary.html")));
        }

        [Fact]
        public void CopyZippedFolderCopiesIntoAFolderOfTheSourceName()
        {
            string source = Path.Combine(TestFolders.Create(), "ZippedReport");
            string target = TestFolders.Create();
            TestFolders.WriteFile(source, "Assessment-App.zip");

            filesManagement.CopyZippedFolder(source, target);

            Assert.True(File.Exists(Path.Combine(target, "ZippedReport", "Assessment-App.zip")));
        }

        [Fact]
        public void UpdateInputFolderNamesTheAssessmentAfterTheLastSegment()
        {
            string folder = Path.Combine(TestFolders.Create(), "Project");

            // For a file, the name is the file name without its extension; for a folder, it is the
            // folder's own name.
            Assert.Equal("MyApp", filesManagement.UpdateInputFolder(TestFolders.WriteFile(folder, "MyApp.sln")));
            Assert.Equal("Project", filesManagement.UpdateInputFolder(folder));
        }
    }
}
