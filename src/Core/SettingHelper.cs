/*
 * Reads optional settings from studio.xml in an AssessmentWizard folder under the user's roaming
 * application data. It also tells whether the program runs from a per-user install location and
 * probes internet reachability. StudioEnv and StudioToken reload the file through SettingsFile on
 * each call and read one attribute of the StudioInfo root. Both return null when the file or the
 * attribute is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Zenletia.AssessmentWizard.Core
{
    internal static class SettingHelper
    {
        public static bool HasStudioInfo()
        {
            var appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AssessmentWizard");
            var fileXMLstudio = Path.Combine(appDataPath, "studio.xml");

            return File.Exists(fileXMLstudio);
        }

        public static bool IsRunningLocal()
        {
            var location = Assembly.GetExecutingAssembly().Location;

            var path = Path.Combine(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)), "Local", "Apps");

            return !location.Contains(path);
        }

        public static string StudioEnv()
        {
            string result = null;

            var xmlDoc = SettingsFile();

            if (xmlDoc == null)
            {
                return result;
            }

            // The XPath selects the Env attribute of a root StudioInfo element. For example,
            // <StudioInfo Env="x" Token="y"/> gives "x", and any other root element gives null.
            var nodoEnv = xmlDoc.SelectSingleNode("/StudioInfo/@Env");

            if (nodoEnv != null)
            {
                result = nodoEnv.Value;
            }

            return result;
        }

        public static string StudioToken()
        {
            string result = null;

            var xmlDoc = SettingsFile();

            if (xmlDoc == null)
            {
                return result;
            }

            var nodoToken = xmlDoc.SelectSingleNode("/StudioInfo/@Token");
            if (nodoToken != null)
            {
                result = nodoToken.Value;

                // The event records only whether a token is present: the fixed placeholder for a
                // non-empty value, or an empty string. The token itself is never sent. The first
                // call may also create ExecutionData and its collector.
                ExecutionData.Instance.Collector.ReportEvent("HasStudioToken", new Dictionary<string, string> {
                    {  "Token", string.IsNullOrEmpty(result) ? string.Empty : "[REDACTED]" }
                });
            }
            return result;
        }

        public static bool HasInternetConnection()
        {
            try
            {
                // Successfully opening the response counts as connected, and the stream is never
                // read. Any exception, such as a DNS failure, timeout, proxy error or error
                // status, returns false. The call blocks its caller until the request finishes or
                // times out.
                using (var client = new WebClient())
                using (var stream = client.OpenRead("http://clients3.google.com/generate_204"))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        private static XmlDocument SettingsFile()
        {
            var appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AssessmentWizard");
            var studioPath = Path.Combine(appDataPath, "studio.xml");

            if (File.Exists(studioPath))
            {
                var doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;

                // Malformed XML makes Load throw XmlException. It is not caught here, so StudioEnv
                // and StudioToken pass it on to their callers.
                doc.Load(studioPath);

                return doc;
            }

            return null;
        }
    }
}
