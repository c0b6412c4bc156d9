/*
 * Checks how AssessmentLoader decides which scanners can run from the files inventory it is given.
 * LoaderOver builds a loader whose inventory holds one file per extension. StatusOfRows turns the
 * analyzer dependency rows into sorted text, so a whole set compares in one assert. Before any
 * test here runs, the class fixture zips the scanner modules into the deployment folder, where the
 * loader looks for them. Expected status texts come from DependencyStatusManager rather than being
 * written out.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Mobilize.Assessment.ExecutionManager.Enums;
using Xunit;
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Services;
using Zenletia.AssessmentWizard.Utilities;

namespace Zenletia.AssessmentWizard.Tests
{
    /// <summary>
    /// Lays the shipped scanner modules beside the wizard, each zipped as the wizard expects. Their
    /// folder names end in \&lt;Product&gt;, the product name that GetScannersPath takes from a
    /// Windows path.
    /// </summary>
    public class ScannerModulesFixture
    {
        public ScannerModulesFixture()
        {
            // Each subfolder of modules under the working directory holds one product's scanner,
            // and its folder name becomes the product name.
            foreach (string source in Directory.GetDirectories(Path.Combine(DeploymentUtils.WorkingDirectory, "modules")))
            {
                string product = Path.GetFileName(source);
                string folder = Path.Combine(DeploymentUtils.DeploymentPath, "modules\\" + product);
                Directory.CreateDirectory(folder);
                string zip = Path.Combine(folder, "Mobilize." + product + ".Scanner.zip");
                // ZipFile.CreateFromDirectory throws if the archive already exists, so an archive
                // left by an earlier run is removed first; File.Delete does nothing when there is
                // none.
                File.Delete(zip);
                ZipFile.CreateFromDirectory(source, zip);
            }
        }
    }

    public class AssessmentLoaderTests : IClassFixture<ScannerModulesFixture>
    {
        private readonly DependencyStatusManager statusTexts = new DependencyStatusManager();

        private static AssessmentLoader LoaderOver(params string[] extensions)
        {
            var builder = new AssessmentBuilder(new EventAggregator());
            // Each extension maps to a single made-up file, so ".cs" gives "file.cs"; only the
            // extensions matter to the checks.
            builder.AssessmentManagementService.FilesInventory = extensions.ToDictionary(e => e, e => (IEnumerable<string>)new[] { "file" + e });
            return new AssessmentLoader(builder);
        }

        private string[] StatusOfRows(AssessmentLoader loader)
        {
            // Rows are ordered by dependency name so the arrays compare the same on every run, for
            // example CSharp/BuiltProject before CSharp/ProjectFiles.
            return loader.CheckAnalyzersDependencies().OrderBy(r => r.DependencyName).Select(r => r.Analyzer + "/" + r.DependencyName + ": " + r.Status).ToArray();
        }

        [Fact]
        public void CodeWithoutItsProjectFilesFailsTheCheckAndLeavesOnlyTheOtherScannerToRun()
        {
            var loader = LoaderOver(".cs", ".txt");

            // A .cs file with no .sln leaves the CSharp scanner's ProjectFiles requirement unmet,
            // so the whole check fails.
            Assert.False(loader.CheckScannerDependencies());
            Assert.Equal(new[] { "Others" }, loader.GetScannersToExecute().Select(s => s.ProductName));
            Assert.Equal(ScannerStatus.Missing, loader.Scanners.Single(s => s.ProductName == "CSharp").Status);
            string missing = statusTexts.DependencyStatusString[DependencyStatus.MissingDependecy];
            Assert.Equal(new[] { "CSharp/BuiltProject: " + missing, "CSharp/ProjectFiles: " + missing }, StatusOfRows(loader));
            // Ordered by name, CSharp comes before Others, so only CSharp is flagged as not ready.
            Assert.Equal(new[] { true, false }, loader.GetScannerStatus().OrderBy(s => s.Name).Select(s => s.NotReady));
        }

        [Fact]
        public void AMissingOptionalRequirementDoesNotFailTheCheck()
        {
            var loader = LoaderOver(".cs", ".sln");

            // The .sln satisfies ProjectFiles, and the check passes even though BuiltProject is
            // still missing, so that requirement does not block the run.
            Assert.True(loader.CheckScannerDependencies());
            Assert.Equal(2, loader.GetScannersToExecute().Count);
            Assert.Equal(new[] { "CSharp/BuiltProject: " + statusTexts.DependencyStatusString[DependencyStatus.MissingDependecy], "CSharp/ProjectFiles: " + statusTexts.DependencyStatusString[DependencyStatus.Ready] }, StatusOfRows(loader));
        }

        [Fact]
        public void BeforeAFolderIsChosenTheScannersLoadWithNamesThatCanNameTheirButtons()
        {
            var loader = new AssessmentLoader(new AssessmentBuilder(new EventAggregator()));

            // With no inventory set, both scanners still load, and each friendly name must be a
            // valid identifier.
            Assert.Equal(new[] { "CSharp", "Others" }, loader.Scanners.Select(s => s.ProductName).OrderBy(p => p));
            Assert.All(loader.Scanners, s => Assert.Matches("^[A-Za-z_][A-Za-z0-9_]*$", s.FriendlyProductName));
            Assert.True(loader.CheckScannerDependencies());
            Assert.Empty(loader.GetScannersToExecute());
            Assert.Empty(loader.CheckAnalyzersDependencies());
        }
    }
}
