/*
 * Finds and unpacks scanner modules. Each subfolder of the deployment path should hold a zip whose
 * name embeds the folder name, and that zip is extracted into the folder. Folders whose zip was
 * found are returned, and the rest are logged as errors. The class also keeps a static string that
 * Log appends to.
 */
using Zenletia.AssessmentWizard.Utilities;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Mobilize.Common.Notifier;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Zenletia.AssessmentWizard.Core
{
    public static class Utils
    {
        /// <summary>
        /// A single compression helper shared by every extraction.
        /// </summary>
        private static ICompressFileUtil compressFileUtils = new CompressFileUtil();

        private static string log;

        public static List<string> GetScannersPath()
        {
            string deploymentPath = DeploymentUtils.DeploymentPath;
            List<string> path = new List<string>();
            if (deploymentPath != null)
            {
                // Directory.GetDirectories throws DirectoryNotFoundException when the deployment
                // folder does not exist. That exception is not caught here.
                var directories = Directory.GetDirectories(deploymentPath);
                foreach (string modulePath in directories)
                {
                    // The product name is the text after the last backslash. For example, a folder
                    // ending in \Foo gives "Foo", and the zip looked for is the fixed prefix, then
                    // "Foo", then ".Scanner.zip".
                    string productName = modulePath.Split('\\').Last();
                    if (ExtractScannerModule(modulePath, productName))
                    {
                        path.Add(modulePath);
                    }
                    else
                    {
                        string message = "Unable to extract '" + productName + "' Scanner, problem with the format of the scanner.";
                        NotifierMessageService.InstanceNotifier.Log(message, MessageTypes.ERROR);
                    }
                }
            }
            return path;
        }

        private static bool ExtractScannerModule(string modulePath, string productName)
        {
            string productCompressPath = System.IO.Path.Combine(modulePath, "Mobilize." + productName + ".Scanner.zip");
            if (File.Exists(productCompressPath))
            {
                // The zip is extracted into its own module folder on every call. Extraction errors
                // are not caught and reach GetScannersPath's caller.
                compressFileUtils.Descompress(productCompressPath, modulePath);
                return true;
            }

            return false;
        }

        private static Dictionary<string, List<string>> productUnsupportedOSVersions = new Dictionary<string, List<string>>
        {
            { "VBUC" , new List<string>{ "4.90", "5.0" } },
            { "WebMAP" , new List<string>{ "4.90", "5.0", "5.1", "5.2", "6.0", "6.1" } },
            { "PowerBuilder" , new List<string>{ "4.90", "5.0", "5.1", "5.2", "6.0", "6.1" } },
            { "Others" , new List<string>{ "4.90", "5.0", "6.0" } },
        };

        /// <summary>
        /// Appends without a separator, so logging "a" then "b" leaves "ab".
        /// </summary>
        public static void Log(string p)
        {
            log += p;
        }

        private static bool CanExecute(string modulePath)
        {

            return false;
        }
    }
}
