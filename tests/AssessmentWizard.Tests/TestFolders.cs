using System;
using System.IO;

namespace Zenletia.AssessmentWizard.Tests
{
    /// <summary>
    /// Fresh folders under the system temp path, and one roaming application-data folder for the
    /// whole run, so that the tests never touch the user's own.
    /// </summary>
    internal static class TestFolders
    {
        static TestFolders()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Create());
            Environment.SetEnvironmentVariable("APPDATA", Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"));
        }

        public static string ApplicationData
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); }
        }

        public static string Create()
        {
            string folder = Path.Combine(Path.GetTempPath(), "AssessmentWizardTests", Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string WriteFile(string folder, string name, string content = "line")
        {
            string path = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }
    }
}
