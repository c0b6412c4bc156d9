/*
 * Stand-in for the technology detector (Mobilize.Assessment.TechnologyDetector): a small table of
 * technologies, the scanner that reports on each and their source extensions, each marked as
 * detected when the files inventory, keyed by lower-case extension, holds one of them. A detected
 * technology's Uri leads to the folder of its scanner's report once that scanner has written it
 * (else to the report of the scanner of every other file).
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mobilize.Assessment.ExecutionManager.Factory;
using Mobilize.Assessment.TechnologyDetector.DTOs;

namespace Mobilize.Assessment.TechnologyDetector.Enums
{
    public enum SourceCodeDetection
    {
        NotDetected,
        Potential,
        Detected
    }
}

namespace Mobilize.Assessment.TechnologyDetector.DTOs
{
    public class Technology
    {
        private string uri;

        public string Name { get; set; }
        public List<string> Extensions { get; set; }
        public bool SourceCodeDetected { get; set; }
        internal string Product { get; set; }

        public string Uri
        {
            get
            {
                string report = SourceCodeDetected ? ReportFolder(Product) ?? ReportFolder("Others") : null;
                return report != null ? new System.Uri(report).AbsoluteUri : uri;
            }
            set { uri = value; }
        }

        private static string ReportFolder(string product)
        {
            string output = AssessmentCoreManager.OutputDirectory;
            string folder = output != null && product != null ? Path.Combine(output, product) : null;
            return folder != null && Directory.Exists(folder) ? folder : null;
        }
    }
}

namespace Mobilize.Assessment.TechnologyDetector
{
    public class TechnologyDetector
    {
        private static readonly string[][] Technologies =
        {
            new[] { "C#", "csharp", "CSharp", ".cs", ".csproj" },
            new[] { "Visual Basic .NET", "vbnet", "Others", ".vb", ".vbproj" },
            new[] { "Visual Basic 6", "vb6", "Others", ".vbp", ".frm", ".bas", ".cls" },
            new[] { "Classic ASP", "asp", "Others", ".asp" },
            new[] { "Java", "java", "Others", ".java" },
            new[] { "JavaScript", "javascript", "Others", ".js" },
        };

        private readonly Dictionary<string, IEnumerable<string>> filesInventory;

        public TechnologyDetector(Dictionary<string, IEnumerable<string>> filesInventory)
        {
            this.filesInventory = filesInventory;
        }

        public List<Technology> SourceCodeDetected { get; private set; }

        public void LoadTechnologies()
        {
            SourceCodeDetected = Technologies.Select(t => new Technology
            {
                Name = t[0],
                Uri = "https://www.vendor.example/technologies/" + t[1],
                Product = t[2],
                Extensions = t.Skip(3).ToList(),
                SourceCodeDetected = t.Skip(3).Any(filesInventory.ContainsKey),
            }).ToList();
        }
    }
}
