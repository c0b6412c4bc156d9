/*
 * Wraps a Windows Forms OpenFileDialog so that one dialog can return either a file matching the
 * filter's last pattern or a folder. With folder selection on, the placeholder name "Folder
 * Selection." lets the user browse into a folder and accept, and SelectedPath reduces the result
 * to that folder. The class derives from CommonDialog but hides ShowDialog with versions that
 * drive the inner dialog. Callers must use a FileFolderDialog reference, because the base
 * ShowDialog calls RunDialog, which returns true without showing anything.
 */
using Mobilize.Common.Notifier;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Zenletia.AssessmentWizard.Core
{
    public class FileFolderDialog : CommonDialog
    {
        /// <summary>
        /// This is the extension derived from the filter's last pattern. For example, the filter
        /// "Solutions|*.sln" splits into "Solutions" and "*.sln", and trimming and removing '*'
        /// gives ".sln".
        /// </summary>
        private readonly string extension;
        public OpenFileDialog Dialog { get; set; } = new OpenFileDialog();

        public FileFolderDialog(string filter, bool allowFolderSelection = false)
        {
            this.Dialog.Filter = filter;
            var languageExtension = this.Dialog.Filter.Split('|').LastOrDefault();
            this.extension = languageExtension?.Trim().Replace("*", string.Empty);
            
            // Without folder selection, only the filter and the extension are set.
            if (!allowFolderSelection) return;

            // ShowDialog later sets ValidateNames to false on every display, which overrides the
            // true set here.
            this.Dialog.ValidateNames = true;
            // The placeholder names no file, so a check for an existing file would refuse it.
            this.Dialog.CheckFileExists = false;
            this.Dialog.CheckPathExists = false;
            // SelectedPath recognizes this placeholder by its ending, including the trailing dot.
            this.Dialog.FileName = "Folder Selection.";
        }

        public string SelectedPath
        {
            get
            {
                try
                {
                    // A placeholder name, or a name that is not an existing file, becomes its
                    // parent folder unless it is itself an existing directory. For example,
                    // "C:\src\Folder Selection." gives "C:\src". Names that fall through are
                    // returned only if they end with the extension: "C:\src\a.sln" is kept, while
                    // "C:\src\readme.txt" gives an empty string.
                    if (Dialog.FileName == null)
                        return string.Empty;
                    if (Dialog.FileName.EndsWith("Folder Selection.") || !File.Exists(Dialog.FileName))
                        if (!Directory.Exists(Dialog.FileName))
                        {
                            return Path.GetDirectoryName(Dialog.FileName);
                        }

                    return Dialog.FileName.EndsWith(this.extension) ? Dialog.FileName : string.Empty;
                }
                catch (Exception)
                {
                    // Any exception, such as Path.GetDirectoryName rejecting an invalid path,
                    // returns the raw FileName unchanged.
                    return Dialog.FileName;
                }
            }
            set
            {
                // A null or empty value is ignored, so the previous name, such as the placeholder,
                // stays in place.
                if (string.IsNullOrEmpty(value)) return;
                Dialog.FileName = value;
            }
        }

        public string SelectedPaths
        {
            get
            {
                // This is meant only for multiple selections. It returns null for zero or one file
                // so callers fall back to SelectedPath. Existing files are joined with a trailing
                // ';' after each, as in "a.txt;b.txt;". Files that are missing or that throw are
                // skipped.
                if (this.Dialog.FileNames == null || this.Dialog.FileNames.Length <= 1) return null;
                var files = new System.Text.StringBuilder();
                foreach (var file in this.Dialog.FileNames)
                {
                    try
                    {
                        if (File.Exists(file))
                        {
                            files.Append(file + ";");
                        }
                    }
                    catch (Exception )
                    {
                    }
                }
                return files.ToString();
            }
        }

        public override void Reset()
        {
            Dialog.Reset();
        }

        public new DialogResult ShowDialog()
        {
            return this.ShowDialog(null);
        }

        public new DialogResult ShowDialog(IWin32Window owner)
        {
            this.Dialog.ValidateNames = false;
            try
            {
                // The dialog opens in the current name if it is a directory, and otherwise in that
                // name's parent. For example, "C:\src\Folder Selection." opens in C:\src. A path
                // that throws is only logged as a warning, and the dialog still opens.
                if (!string.IsNullOrEmpty(this.Dialog.FileName))
                {
                    this.Dialog.InitialDirectory = Directory.Exists(this.Dialog.FileName) ? this.Dialog.FileName : Path.GetDirectoryName(this.Dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                NotifierMessageService.InstanceNotifier.Log(ex.ToString(), MessageTypes.WARNING);
            }

            return owner != null ? Dialog.ShowDialog(owner) : Dialog.ShowDialog();
        }

        /// <summary>
        /// Returns success without any UI. This is reached only through the base ShowDialog, which
        /// this class hides.
        /// </summary>
        protected override bool RunDialog(IntPtr hwndOwner)
        {
            return true;
        }
    }
}
