/*
 * Declares zipping a folder, with an optional file name that defaults to null, unzipping an
 * archive, and locating a zip file.
 */
using System.IO.Compression;

namespace Zenletia.AssessmentWizard.Utilities.Interfaces
{
    public interface ICompressFileUtil
    {
        void Compress(string inputPath, string outPath, string fileName = null);
        void Descompress(string zipFilePath, string outputPath);
        string GetZipFile(string zipReport);
    }
}
