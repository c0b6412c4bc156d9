/*
 * Wraps the bundled 7za.exe command-line tool. Compress adds a path to an archive and Descompress
 * extracts one. Both build a 7-Zip argument string and hand it to SevenZip, which runs the tool
 * from the deployment working directory and waits for it to exit. GetZipFile picks the newest file
 * in a report folder.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using System.Diagnostics;
using System;
using System.IO;
using System.Linq;

namespace Zenletia.AssessmentWizard.Utilities
{
    public class CompressFileUtil : Interfaces.ICompressFileUtil
    {
        public void Compress(string inputPath, string outPath, string fileName = null)
        {
            // The archive is outPath itself if it ends in .zip; otherwise it is named fileName, then
            // the last folder of inputPath's directory part, then that of outPath, inside outPath.
            // With outPath "out" and fileName "report.zip" the archive is out\report.zip.
            string targetName = fileName ?? Path.GetFileName(Path.GetDirectoryName(inputPath)) ?? Path.GetFileName(Path.GetDirectoryName(outPath));
            string outputPath = outPath.EndsWith(".zip") ? outPath : Path.Combine(outPath, targetName);
            // 'a' is 7-Zip's add command; it adds inputPath to that archive and creates the
            // archive if needed.
            this.SevenZip($"a \"{outputPath}\" \"{inputPath}\"");
        }

        /// <summary>
        /// 'x' extracts with full paths into outputPath, and -aoa overwrites existing files without
        /// prompting.
        /// </summary>
        public void Descompress(string zipFilePath, string outputPath)
        {
            // https://sevenzip.osdn.jp/chm/cmdline/commands/extract.htm
            SevenZip($"x \"{zipFilePath}\" -o\"{outputPath}\" -aoa");
        }

        public string GetZipFile(string zipReport)
        {
            if (!Directory.Exists(zipReport)) return string.Empty;
            // Get latest file
            var directoryInfo = new DirectoryInfo(zipReport);
            // Newest by CreationTime wins; an empty folder, like a missing one, yields an empty
            // string rather than null.
            return directoryInfo.GetFiles().OrderByDescending(x => x.CreationTime).FirstOrDefault()?.FullName ?? string.Empty;
        }

        private void SevenZip(string arguments)
        {
            try
            {
                Process process = new Process
                {
                    StartInfo =
                    {
                        WorkingDirectory = DeploymentUtils.WorkingDirectory,
                        FileName = Path.Combine(DeploymentUtils.WorkingDirectory, "7za.exe"),
                        Arguments = arguments,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        // The tool's output and errors are read into the handlers below.
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                    }
                };
                process.OutputDataReceived += (sender, args) =>
                {
                    Core.Utils.Log(args.Data);
                };
                process.ErrorDataReceived += (sender, args) =>
                {
                    // The end of the stream comes as null data, which is no error.
                    if (args.Data == null) return;
                    Mobilize.Common.Notifier.NotifierMessageService.InstanceNotifier.Log(args.Data, Mobilize.Common.Notifier.MessageTypes.Error);
                };
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                // WaitForExit blocks the calling thread until 7za finishes; a failure to start is
                // logged as an error and swallowed, so callers get no exception.
                process.WaitForExit();
                process.Dispose();
            }
            catch (Exception e)
            {
                Mobilize.Common.Notifier.NotifierMessageService.InstanceNotifier.Log(e.Message, Mobilize.Common.Notifier.MessageTypes.Error);
            }
        }
    }
}
