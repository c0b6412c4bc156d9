/*
 * Stand-in for the technology detector (Mobilize.Assessment.TechnologyDetector): a small table of
 * technologies and their source extensions, each marked as detected when the files inventory,
 * keyed by lower-case extension, holds one of them.
 */
using System.Collections.Generic;
using System.Linq;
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
        public string Name { get; set; }
        public List<string> Extensions { get; set; }
        public bool SourceCodeDetected { get; set; }
        public string Uri { get; set; }
    }
}

namespace Mobilize.Assessment.TechnologyDetector
{
    public class TechnologyDetector
    {
        private static readonly string[][] Technologies =
        {
            new[] { "C#", "csharp", ".cs", ".csproj" },
            new[] { "Visual Basic .NET", "vbnet", ".vb", ".vbproj" },
            new[] { "Visual Basic 6", "vb6", ".vbp", ".frm", ".bas", ".cls" },
            new[] { "Classic ASP", "asp", ".asp" },
            new[] { "Java", "java", ".java" },
            new[] { "JavaScript", "javascript", ".js" },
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
                Extensions = t.Skip(2).ToList(),
                SourceCodeDetected = t.Skip(2).Any(filesInventory.ContainsKey),
            }).ToList();
        }
    }
}
