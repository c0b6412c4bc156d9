/*
 * Declares the folder operations the wizard uses: copying, deleting and force-deleting folders,
 * checking write access, asking the user for a folder, and updating the input folder path.
 * OpenFolderDialog returns the chosen path through its out parameter.
 */
using Zenletia.AssessmentWizard.Properties;

namespace Zenletia.AssessmentWizard.Utilities.Interfaces
{
    public interface IFilesManagement
    {
        void CopyZippedFolder(string sourceFolder, string destinationFolder);

        void CopyResultsFolder(string sourceFolder, string destinationFolder);

        void CopyFolder(string sourceFolder, string destinationFolder);

        void DeleteDirectory(string path);

        void ForceDeleteDirectory(string path);

        bool HasWriteAccessToFolder(string folderPath);

        void OpenFolderDialog(out string result, string description);

        string UpdateInputFolder(string inputFolder);
    }
}
