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
    /// Lays two scanner modules beside the wizard, each zipped as the wizard expects. Their folder
    /// names end in \&lt;Product&gt;, the product name that GetScannersPath takes from a Windows path.
    /// </summary>
    public class ScannerModulesFixture
    {
        public ScannerModulesFixture()
        {
            AddModule("CSharp", ".cs", "<Requirement Name=\"BuiltProject\" Title=\"Built\" Required=\"false\" Extensions=\".dll\" HelpLink=\"https://help.example/built\" />");
            AddModule("Vb", ".vb", "<Requirement Name=\"Runtime\" Title=\"Runtime files\" Required=\"true\" Extensions=\".ocx\" HelpLink=\"https://help.example/runtime\" />");
        }

        private static void AddModule(string product, string extensions, string requirement)
        {
            string folder = Path.Combine(DeploymentUtils.DeploymentPath, "modules\\" + product);
            string source = TestFolders.Create();
            TestFolders.WriteFile(source, "scanner.xml", $"<Scanner Product=\"{product}\" FriendlyName=\"{product}\" Extensions=\"{extensions}\" Help=\"https://help.example/\">{requirement}</Scanner>");
            Directory.CreateDirectory(folder);
            string zip = Path.Combine(folder, "Mobilize." + product + ".Scanner.zip");
            File.Delete(zip);
            ZipFile.CreateFromDirectory(source, zip);
        }
    }

    public class AssessmentLoaderTests : IClassFixture<ScannerModulesFixture>
    {
        private readonly DependencyStatusManager statusTexts = new DependencyStatusManager();

        private static AssessmentLoader LoaderOver(params string[] extensions)
        {
            var builder = new AssessmentBuilder(new EventAggregator());
            builder.AssessmentManagementService.FilesInventory = extensions.ToDictionary(e => e, e => (IEnumerable<string>)new[] { "file" + e });
            return new AssessmentLoader(builder);
        }

        [Fact]
        public void AMissingRequiredDependencyFailsTheCheckAndLeavesOnlyTheReadyScannerToRun()
        {
            var loader = LoaderOver(".cs", ".vb");

            Assert.False(loader.CheckScannerDependencies());
            Assert.Equal(new[] { "CSharp" }, loader.GetScannersToExecute().Select(s => s.ProductName));
            Assert.Equal(ScannerStatus.Missing, loader.Scanners.Single(s => s.ProductName == "Vb").Status);
            var rows = loader.CheckAnalyzersDependencies();
            Assert.Equal(new[] { "CSharp/BuiltProject", "Vb/Runtime" }, rows.Select(r => r.Analyzer + "/" + r.DependencyName).OrderBy(r => r));
            Assert.All(rows, r => Assert.Equal(statusTexts.DependencyStatusString[DependencyStatus.MissingDependecy], r.Status));
            Assert.Equal(new[] { false, true }, loader.GetScannerStatus().OrderBy(s => s.Name).Select(s => s.NotReady));
        }

        [Fact]
        public void MetDependenciesPassTheCheckAndReadReady()
        {
            var loader = LoaderOver(".cs", ".dll", ".vb", ".ocx");

            Assert.True(loader.CheckScannerDependencies());
            Assert.Equal(2, loader.GetScannersToExecute().Count);
            Assert.All(loader.CheckAnalyzersDependencies(), r => Assert.Equal(statusTexts.DependencyStatusString[DependencyStatus.Ready], r.Status));
        }

        [Fact]
        public void ScannersWithoutSourceToAnalyseAreLeftOut()
        {
            var loader = LoaderOver(".txt");

            Assert.True(loader.CheckScannerDependencies());
            Assert.Empty(loader.GetScannersToExecute());
            Assert.Empty(loader.CheckAnalyzersDependencies());
            Assert.Empty(loader.GetScannerStatus());
        }
    }
}
