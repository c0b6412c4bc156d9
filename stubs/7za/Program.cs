/*
 * Stand-in for the 7-Zip command-line tool (7za.exe), with the two commands the wizard uses:
 *   a <archive> <path>            adds a file, a folder, or a folder's content (<folder>\*) to a zip
 *   x <archive> -o<folder> -aoa   extracts a zip into a folder, overwriting existing files
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace SevenZipStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                if (args.Length >= 3 && args[0] == "a")
                {
                    Add(args[1], args[2]);
                    return 0;
                }
                // Needs -o right after the archive and ignores any later switch; 7-Zip accepts
                // switches in any position.
                if (args.Length >= 3 && args[0] == "x" && args[2].StartsWith("-o"))
                {
                    Extract(args[1], args[2].Substring(2));
                    return 0;
                }
                Console.Error.WriteLine("Usage: 7za a <archive> <path> | 7za x <archive> -o<folder> -aoa");
                return 7;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }
        }

        private static void Add(string archive, string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            bool contentOnly = Path.GetFileName(path) == "*";
            string folder = contentOnly ? Path.GetDirectoryName(path) : path;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(archive)));
            // Always writes the zip format whatever the archive's extension, unlike 7-Zip, which
            // picks the format from the extension.
            using (var zip = ZipFile.Open(archive, File.Exists(archive) ? ZipArchiveMode.Update : ZipArchiveMode.Create))
            {
                if (File.Exists(path))
                {
                    Replace(zip, path, Path.GetFileName(path));
                    return;
                }
                string root = contentOnly ? folder : Path.GetDirectoryName(Path.GetFullPath(folder));
                foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    if (Path.GetFullPath(file) != Path.GetFullPath(archive))
                    {
                        Replace(zip, file, GetRelativePath(root, file));
                    }
                }
            }
        }

        private static void Replace(ZipArchive zip, string file, string entryName)
        {
            if (zip.Mode == ZipArchiveMode.Update)
            {
                zip.Entries.Where(e => e.FullName == entryName).ToList().ForEach(e => e.Delete());
            }
            zip.CreateEntryFromFile(file, entryName);
        }

        private static string GetRelativePath(string root, string file)
        {
            string prefix = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(file).Substring(prefix.Length).Replace(Path.DirectorySeparatorChar, '/');
        }

        private static void Extract(string archive, string folder)
        {
            using (var zip = ZipFile.OpenRead(archive))
            {
                // Entries with an empty Name are folder entries and are skipped, so empty folders
                // are not recreated, unlike 7-Zip's x command, which creates them.
                foreach (var entry in zip.Entries.Where(e => e.Name.Length > 0))
                {
                    string target = Path.Combine(folder, entry.FullName.Replace('/', Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }
        }
    }
}
