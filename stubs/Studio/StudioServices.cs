/*
 * Stand-in for the online studio's client (Zenletia.OnlineUX.APIWrapper). The studio is a sign-in
 * and upload service, so nothing is sent: the host URLs come from the StudioHosts setting (hosts
 * separated by ';', each ending in '/', on this machine), sign-in accepts any non-empty
 * credentials, and uploads are copied into a local studio folder under the roaming application
 * data.
 */
using System;
using System.Configuration;
using System.IO;

namespace Zenletia.OnlineUX.APIWrapper
{
    public interface IStudioServices
    {
        string GetCurrentHostUrl();

        string NextHost();

        bool Login(string user, string password);

        bool Login(string token);

        string GenerateAuthHashCode();

        string UploadMultipleAssessment(string fileName, string zipFile);

        void UploadExecutionIssueReport(string executionId, string email, string comments, string zipFile);
    }

    public class StudioServices : IStudioServices
    {
        private readonly string[] hosts = (ConfigurationManager.AppSettings["StudioHosts"] ?? "http://localhost/").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        private int currentHost;

        public string StudioFolder { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AssessmentWizard", "Studio");

        public string GetCurrentHostUrl()
        {
            return hosts[currentHost];
        }

        public string NextHost()
        {
            currentHost = (currentHost + 1) % hosts.Length;
            return hosts[currentHost];
        }

        public bool Login(string user, string password)
        {
            return !string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password);
        }

        public bool Login(string token)
        {
            return !string.IsNullOrEmpty(token);
        }

        public string GenerateAuthHashCode()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <returns>The solution's title and where it was stored.</returns>
        public string UploadMultipleAssessment(string fileName, string zipFile)
        {
            string target = Path.Combine(StudioFolder, "Solutions", fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(zipFile, target, true);
            return "Solutions - Studio Miberia.net: " + target;
        }

        public void UploadExecutionIssueReport(string executionId, string email, string comments, string zipFile)
        {
            string folder = Path.Combine(StudioFolder, "IssueReports");
            Directory.CreateDirectory(folder);
            File.Copy(zipFile, Path.Combine(folder, executionId + ".zip"), true);
            File.WriteAllLines(Path.Combine(folder, executionId + ".txt"), new[] { "E-mail: " + email, "Comments: " + comments });
        }
    }
}
