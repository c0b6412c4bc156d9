/*
 * Stand-in for the scanner engine (Mobilize.Assessment.ExecutionManager and the model types it
 * shares). A scanner module is a folder whose scanner.xml names the product, the file extensions
 * it analyses ("*" for every file) and its requirements, each met when the source holds files of
 * the requirement's extensions; a null inventory holds no files yet. Running a scanner counts the
 * files and lines of its extensions, writes them to <output>\<product>\Report\Summary.html and
 * reports its progress and end state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Microsoft.Practices.Prism.Events;
using Mobilize.Assessment.ExecutionManager.Enums;
using Mobilize.Assessment.ExecutionManager.Interfaces;
using Mobilize.Assessment.ExecutionReporter;
using Mobilize.Assessment.TechnologyDetector.Enums;
using Mobilize.Common.Assessment;
using Mobilize.Common.Assessment.Model;
using Mobilize.Common.Notifier;
using Mobilize.Common.Notifier.EventMessages;

namespace Mobilize.Assessment.ExecutionManager.Enums
{
    public enum ScannerStatus
    {
        Unknown,
        Ready,
        Missing,
        NotApplicable
    }

    public enum DependencyStatus
    {
        Ready,
        MissingDependecy,
        UnableToExecute
    }
}

namespace Mobilize.Common.Assessment.Model
{
    public class Requirement
    {
        public string Name { get; set; }
        public string RequirementTitle { get; set; }
        public string Value { get; set; }
        public bool Required { get; set; }
        public string Status { get; set; }
        public string HelpLink { get; set; }
    }
}

namespace Mobilize.Common.Assessment
{
    public class AssessmentDTO
    {
        public string InputDirectory { get; set; }
        public string OutputDirectory { get; set; }
        public string LogOutputPath { get; set; }
        public IEventAggregator EventAggregator { get; set; }
        public Dictionary<string, IEnumerable<string>> FilesInventory { get; set; }
    }
}

namespace Mobilize.Assessment.ExecutionReporter
{
    public class AnalyzerDetailReporter
    {
        /// <summary>
        /// Receives the scanner's percentage done.
        /// </summary>
        public Action<int> Action { get; set; }
    }
}

namespace Mobilize.Assessment.ExecutionManager.Interfaces
{
    public interface IAssessmentCoreManager
    {
        ScannerStatus Status { get; }
        string ProductName { get; }
        string FriendlyProductName { get; }
        SourceCodeDetection CodeAnalysisDetection { get; }
        List<Requirement> Requirements { get; }
        IEventAggregator EventAggregator { get; }
        List<AnalyzerDetailReporter> Reporters { get; }

        bool LoadAssessment();
        bool SetUp(AssessmentDTO assessment);
        bool CanExecute();
        void RunAssessment();
        void Cancel();
        void FinishAssessment();
        string GetProductHelp();
        string GetPotencialAnalysisMessage();
    }
}

namespace Mobilize.Assessment.ExecutionManager.Factory
{
    public class AssessmentCoreFactory
    {
        public static AssessmentCoreFactory Instance { get; } = new AssessmentCoreFactory();

        public IAssessmentCoreManager LoadAssessmentCoreManager(string modulePath, Dictionary<string, IEnumerable<string>> filesInventory)
        {
            return new AssessmentCoreManager(modulePath, filesInventory);
        }
    }

    internal class AssessmentCoreManager : IAssessmentCoreManager
    {
        private static readonly Dictionary<DependencyStatus, string> StatusTexts = new Dictionary<DependencyStatus, string>
        {
            { DependencyStatus.Ready, "Ready" },
            { DependencyStatus.MissingDependecy, "Missing dependency" },
            { DependencyStatus.UnableToExecute, "Unable to execute" },
        };

        private readonly Dictionary<string, IEnumerable<string>> filesInventory;
        private readonly string[] extensions;
        private readonly Dictionary<Requirement, string[]> requirementExtensions = new Dictionary<Requirement, string[]>();
        private readonly string help;
        private AssessmentDTO assessment;
        private volatile bool cancelled;

        /// <summary>
        /// The output folder of the last scanner set up; the technology detector's report links lead there.
        /// </summary>
        internal static string OutputDirectory { get; private set; }

        public AssessmentCoreManager(string modulePath, Dictionary<string, IEnumerable<string>> filesInventory)
        {
            XElement descriptor;
            using (var stream = File.OpenRead(Path.Combine(modulePath, "scanner.xml")))
            {
                descriptor = XElement.Load(stream);
            }
            this.filesInventory = filesInventory;
            ProductName = (string)descriptor.Attribute("Product");
            FriendlyProductName = (string)descriptor.Attribute("FriendlyName");
            extensions = Split((string)descriptor.Attribute("Extensions"));
            help = (string)descriptor.Attribute("Help");
            foreach (var element in descriptor.Elements("Requirement"))
            {
                var requirement = new Requirement
                {
                    Name = (string)element.Attribute("Name"),
                    RequirementTitle = (string)element.Attribute("Title"),
                    Required = (bool)element.Attribute("Required"),
                    HelpLink = (string)element.Attribute("HelpLink"),
                };
                requirementExtensions.Add(requirement, Split((string)element.Attribute("Extensions")));
            }
            Requirements = requirementExtensions.Keys.ToList();

            if (FilesOf(extensions).Any())
            {
                CodeAnalysisDetection = SourceCodeDetection.Detected;
            }
            else if (requirementExtensions.Values.Any(e => FilesOf(e).Any()))
            {
                CodeAnalysisDetection = SourceCodeDetection.Potential;
            }
        }

        public ScannerStatus Status { get; private set; }
        public string ProductName { get; private set; }
        public string FriendlyProductName { get; private set; }
        public SourceCodeDetection CodeAnalysisDetection { get; private set; }
        public List<Requirement> Requirements { get; private set; }
        public IEventAggregator EventAggregator { get; private set; } = new EventAggregator();
        public List<AnalyzerDetailReporter> Reporters { get; } = new List<AnalyzerDetailReporter>();

        /// <summary>
        /// Checks the requirements. A scanner with no source to analyse is not applicable; one
        /// that misses a required requirement cannot run, and then false is returned.
        /// </summary>
        public bool LoadAssessment()
        {
            foreach (var requirement in Requirements)
            {
                int found = FilesOf(requirementExtensions[requirement]).Count();
                requirement.Value = found + " files";
                requirement.Status = StatusTexts[found > 0 ? DependencyStatus.Ready : DependencyStatus.MissingDependecy];
            }

            if (CodeAnalysisDetection != SourceCodeDetection.Detected)
            {
                Status = ScannerStatus.NotApplicable;
            }
            else
            {
                Status = Requirements.Any(r => r.Required && r.Status != StatusTexts[DependencyStatus.Ready]) ? ScannerStatus.Missing : ScannerStatus.Ready;
            }
            return Status != ScannerStatus.Missing;
        }

        public bool SetUp(AssessmentDTO assessment)
        {
            this.assessment = assessment;
            OutputDirectory = assessment.OutputDirectory;
            EventAggregator = assessment.EventAggregator ?? EventAggregator;
            return Status == ScannerStatus.Ready && Directory.Exists(assessment.InputDirectory);
        }

        public bool CanExecute()
        {
            return assessment != null && Status == ScannerStatus.Ready && !cancelled;
        }

        public void RunAssessment()
        {
            var files = FilesOf(extensions).ToList();
            var counts = new SortedDictionary<string, int[]>();
            Log("started on " + files.Count + " files");
            for (int i = 0; i < files.Count; i++)
            {
                if (cancelled)
                {
                    Log("cancelled");
                    EventAggregator.GetEvent<ExecutionStateMessage>().Publish(ProgressState.Idle, MessageTypes.Info);
                    return;
                }
                string extension = Path.GetExtension(files[i]).ToLowerInvariant();
                if (!counts.ContainsKey(extension))
                {
                    counts.Add(extension, new int[2]);
                }
                counts[extension][0]++;
                counts[extension][1] += File.ReadLines(files[i]).Count();
                ReportProgress((i + 1) * 100 / files.Count);
            }

            string reportFolder = Path.Combine(assessment.OutputDirectory, ProductName, "Report");
            Directory.CreateDirectory(reportFolder);
            var rows = counts.Select(c => $"<tr><td>{WebUtility.HtmlEncode(c.Key)}</td><td>{c.Value[0]}</td><td>{c.Value[1]}</td></tr>");
            File.WriteAllText(Path.Combine(reportFolder, "Summary.html"),
                $"<html><head><title>{FriendlyProductName} summary</title></head><body><h1>{FriendlyProductName} summary</h1>" +
                $"<table><tr><th>Extension</th><th>Files</th><th>Lines</th></tr>{string.Concat(rows)}</table></body></html>");
            Log("completed");
            EventAggregator.GetEvent<ExecutionStateMessage>().Publish(ProgressState.Completed, MessageTypes.Info);
        }

        public void Cancel()
        {
            cancelled = true;
        }

        public void FinishAssessment()
        {
            assessment = null;
        }

        public string GetProductHelp()
        {
            return help;
        }

        public string GetPotencialAnalysisMessage()
        {
            return $"The source holds files that the {FriendlyProductName} scanner depends on, but none of the files it analyses ({string.Join(", ", extensions)}).";
        }

        private void ReportProgress(int percentage)
        {
            EventAggregator.GetEvent<PercentageProgressMessage>().Publish(percentage);
            // A snapshot: the progress page adds its reporters while the first scanner already runs.
            Reporters.ToList().ForEach(r => r.Action?.Invoke(percentage));
        }

        private void Log(string message)
        {
            if (assessment?.LogOutputPath != null)
            {
                Directory.CreateDirectory(assessment.LogOutputPath);
                File.AppendAllText(Path.Combine(assessment.LogOutputPath, ProductName + ".log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {ProductName} scanner {message}{Environment.NewLine}");
            }
        }

        private IEnumerable<string> FilesOf(string[] fileExtensions)
        {
            return (filesInventory ?? new Dictionary<string, IEnumerable<string>>()).Where(f => fileExtensions.Contains("*") || fileExtensions.Contains(f.Key)).SelectMany(f => f.Value);
        }

        private static string[] Split(string list)
        {
            return (list ?? string.Empty).Split(new[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
