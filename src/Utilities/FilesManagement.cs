/*
 * Deletes, copies and probes folders on disk for the wizard, and lets the user pick a folder
 * through a dialog. Deletion works bottom-up: DeleteDirectory recurses into the children first,
 * then removes each level with ForceDeleteDirectory, which clears file attributes so read-only
 * entries do not block the delete. The copy helpers all go through CopyFolder, which copies only
 * the top-level files of a folder; the results variant first picks a destination name that does
 * not exist yet. No state is kept between calls, so the methods can be called in any order.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Microsoft.Win32;
using Mobilize.Common.Notifier;
using System;
using System.IO;
using System.Security;
using System.Windows;
using System.Windows.Forms;

namespace Zenletia.AssessmentWizard.Utilities
{
    /// <summary>
    /// In charge of manipulate files and directories.
    /// </summary>
    public class FilesManagement : IFilesManagement 
    {
        #region [ Public Methods: IFilesManagement Interface ]

        /// <summary>
        /// Delete a specified directory and everything that it contains
        /// </summary>
        /// <param name="path">String that represents the path of the directory that will be deleted</param>
        public void DeleteDirectory(string path)
        {
            // Delete any child directories
            foreach (string directory in Directory.GetDirectories(path))
                DeleteDirectory(directory);

            // Children are removed before their parent, so when ForceDeleteDirectory runs on this
            // path its subfolders are already gone. If either caught exception type is raised, one
            // plain recursive delete is tried, and anything that delete throws reaches the caller.
            try
            {
                ForceDeleteDirectory(path);
            }
            catch (IOException)
            {
                Directory.Delete(path, true); //occurs when we try to delete the folder that contains the input folder.
            }
            catch (UnauthorizedAccessException)
            {
                Directory.Delete(path, true); //occurs when we try to delete the folder that contains the input folder.
            }
        }
        
        /// <summary>
        /// Delete a directory and all the content inside of it.
        /// </summary>
        /// <param name="path">Path to the folder that will be deleted</param>
        public void ForceDeleteDirectory(string path)
        {
            // A missing path is a no-op rather than an error, so callers can pass folders that may
            // already be gone.
            if (Directory.Exists(path))
            {
                var directory = new DirectoryInfo(path) { Attributes = FileAttributes.Normal };

                // Every descendant gets Normal attributes, which drops ReadOnly, Hidden and System
                // flags, because a recursive delete fails on read-only entries.
                foreach (var info in directory.GetFileSystemInfos("*", SearchOption.AllDirectories))
                {
                    info.Attributes = FileAttributes.Normal;
                }

                directory.Delete(true);
            }
        }

        /// <summary>
        /// Determines whether we have write access to the folder.
        /// </summary>
        /// <param name="folderPath">Path to the folder or file</param>
        /// <returns></returns>
        public bool HasWriteAccessToFolder(string folderPath)
        {
            // The check works by actually writing: an empty file with a unique name is created in
            // the folder and removed again. Any exception on the way, such as access denied, gives
            // false. A null or empty path gives false, and so does a path that is neither an
            // existing directory nor an existing file.
            try
            {
                string workingDirectory = string.Empty;

                if (!string.IsNullOrEmpty(folderPath))
                {
                    var directory = new DirectoryInfo(folderPath);
                    var file = new FileInfo(folderPath);

                    if (directory.Exists)
                    {
                        workingDirectory = folderPath;
                    }
                    else if (file.Exists)
                    {
                        // For a file path the probe goes to its containing folder, e.g. a solution
                        // file is tested through the folder that holds it.
                        workingDirectory = Path.GetDirectoryName(folderPath);
                    }
                    else
                    {
                        return false;
                    }

                    // A new GUID as the file name keeps the probe from colliding with, or
                    // overwriting, an existing file.
                    string name = Guid.NewGuid().ToString();

                    using (FileStream fs = File.Create(Path.Combine(workingDirectory, name)))
                    {
                        fs.Close();
                    }

                    File.Delete(Path.Combine(workingDirectory, name));
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copy the folder zipped
        /// </summary>
        /// <param name="sourceFolder">String that represents source folder</param>
        /// <param name="destinationFolder">String that represents destination folder</param>
        public void CopyZippedFolder(string sourceFolder, string destinationFolder)
        {
            try
            {
                // The copy lands in a subfolder named after the source's last segment, e.g.
                // copying a folder named Reports into D:\Out writes D:\Out\Reports. Existing files
                // there are overwritten.
                var folderName = Path.GetFileName(sourceFolder);
                CopyFolder(sourceFolder, Path.Combine(destinationFolder, folderName));
            }
            catch (Exception)
            {
                // We ignore the Exception because it doesn't affect the main-flow
            }
        }

        /// <summary>
        /// Copy the results folder.
        /// </summary>
        /// <param name="sourceFolder">String that represents source folder</param>
        /// <param name="destinationFolder">String that represents destination folder</param>
        public void CopyResultsFolder(string sourceFolder, string destinationFolder)
        {
            try
            {
                var folderName = Path.GetFileName(sourceFolder);
                // If the target name is taken, a numbered variant is used, so an earlier copy of
                // the same folder is never overwritten.
                destinationFolder = this.GetUniqueDirectoryName(Path.Combine(destinationFolder, folderName));
                CopyFolder(sourceFolder, destinationFolder);
            }
            catch (Exception)
            {
                // We ignore the Exception because it doesn't affect the main-flow
            }
        }

        /// <summary>
        /// Copy a complete folder.
        /// </summary>
        /// <param name="sourceFolder">String that represents source folder</param>
        /// <param name="destinationFolder">String that represents destination folder</param>
        public void CopyFolder(string sourceFolder, string destinationFolder)
        {
            // Creates the destination and any missing parents, and leaves an existing folder as it
            // is. Only files directly inside the source are copied; subfolders and their contents
            // are not followed.
            Directory.CreateDirectory(destinationFolder);

            foreach (string sourcePath in Directory.GetFiles(sourceFolder))
            {
                string filename = Path.GetFileName(sourcePath);
                string destPath = Path.Combine(destinationFolder, filename);
                // Overwrite is on, so a file of the same name at the destination is replaced.
                File.Copy(sourcePath, destPath, true);
            }
        }

        /// <summary>
        /// Opens the wizard window to open some folder.
        /// </summary>
        /// <param name="result">String that represents the folder </param>
        public void OpenFolderDialog(out string result, string description)
        {
            // Systems with major version 6 and up get the Code Pack common dialog in folder-picker
            // mode, and older systems fall back to the Windows Forms folder browser. Either way, a
            // dialog that is not confirmed yields an empty string.
            if (!IsWinVistaOrHigher())
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    result = dialog.SelectedPath;
                }
                else
                {
                    result = string.Empty;
                }
            }
            else
            {
                var dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
                dialog.IsFolderPicker = true;
                result = dialog.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok ?
                     dialog.FileName : string.Empty;
            }
        }

        /// <summary>
        /// Verifies the write access to the input folder.
        /// </summary>
        /// <param name="inputFolder">Input folder path</param>
        /// <returns>Input folder selected</returns>
        public string UpdateInputFolder(string inputFolder)
        {
            // The returned name is the last path segment without its extension, e.g.
            // C:\src\MyApp.sln gives MyApp and C:\src\Project gives Project. Errors from the write
            // probe are logged and do not stop the name from being returned.
            if (!string.IsNullOrEmpty(inputFolder))
            {
                try
                {
                    HasWriteAccessToFolder(inputFolder);
                }
                catch (Exception e)
                {
                    NotifierMessageService.InstanceNotifier.Log(e.Message, MessageTypes.Error);
                }
            }
            return Path.GetFileNameWithoutExtension(inputFolder);
        }
        #endregion

        #region [ Private Methods ]
        /// <summary>
        /// Verify if the directory already exists, return a different name.
        /// </summary>
        /// <param name="directoryName">The directory name to verify</param>
        /// <returns>Unique directory name</returns>
        private string GetUniqueDirectoryName(string directoryName)
        {
            // Tries the name as given, then adds a counter in parentheses until a free name is
            // found: if Results exists, Results(1) is tried, then Results(2). The counter is
            // always added to the original name, so suffixes never stack.
            string originalName = directoryName;
            int count = 1;
            while (true)
            {
                if (!Directory.Exists(directoryName))
                {
                    return directoryName;
                }

                directoryName = string.Format("{0}({1})", originalName, count);
                count++;
            }
        }

        /// <summary>
        /// Determines whehter the OS is WindowsVista or higher.
        /// </summary>
        /// <returns></returns>
        private bool IsWinVistaOrHigher()
        {
            // Windows Vista reports major version 6, so every later system also passes.
            return Environment.OSVersion.Version.Major >= 6;
        }
        #endregion
    }
}
