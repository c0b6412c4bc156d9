/*
 * Caches two paths derived from the executing assembly's location: its folder, and a fixed
 * subfolder beneath it that Utils.GetScannersPath enumerates for scanner modules. Each path is
 * computed on its first read and then reused.
 */
using System.IO;
using System.Reflection;

namespace Zenletia.AssessmentWizard.Core
{
    public class DeploymentUtils
    {
        private static string workingDirectory;
        private static string deploymentPath;

        public static string DeploymentPath
        {
            get
            {
                // The value is computed once and cached. For an assembly at C:\App\Wizard.dll, the
                // result is C:\App combined with the fixed subfolder name.
                if (deploymentPath == null)
                {
                    deploymentPath = GetDeploymentPath();
                }
                return deploymentPath;
            }
        }

        internal static string WorkingDirectory
        {
            get
            {
                if (workingDirectory == null)
                {
                    // This is the same folder that GetDeploymentPath combines with the subfolder,
                    // so DeploymentPath always sits directly under it.
                    workingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                }
                return workingDirectory;
            }
        }

        private static string GetDeploymentPath()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Mobilize.Net");
        }
    }
}
