/*
 * Stand-ins for the task dialog (Ookii.Dialogs.Wpf) and the folder picker
 * (Microsoft.WindowsAPICodePack.Dialogs): the task dialog shows its texts in a plain message box,
 * and the folder picker hands on to the Windows Forms folder browser.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;

namespace Ookii.Dialogs.Wpf
{
    public enum ButtonType
    {
        Ok
    }

    public enum TaskDialogIcon
    {
        Warning
    }

    public class TaskDialogButton
    {
        public TaskDialogButton(ButtonType type)
        {
            Type = type;
        }

        public ButtonType Type { get; private set; }
    }

    public class HyperlinkClickedEventArgs : EventArgs
    {
    }

    public class TaskDialog : IDisposable
    {
        public static bool OSSupportsTaskDialogs
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public string WindowTitle { get; set; }
        public string MainInstruction { get; set; }
        public string Content { get; set; }
        public string Footer { get; set; }
        public TaskDialogIcon FooterIcon { get; set; }
        public bool EnableHyperlinks { get; set; }
        public List<TaskDialogButton> Buttons { get; } = new List<TaskDialogButton>();

        public event EventHandler<HyperlinkClickedEventArgs> HyperlinkClicked;

        /// <summary>
        /// A message box has no links, so the footer is shown as text and, with hyperlinks
        /// enabled, Yes stands for clicking its link.
        /// </summary>
        public void ShowDialog()
        {
            string footer = Regex.Replace(Footer ?? string.Empty, "<[^>]+>", string.Empty);
            string text = MainInstruction + Environment.NewLine + Environment.NewLine + Content + Environment.NewLine + Environment.NewLine + footer;
            if (EnableHyperlinks && HyperlinkClicked != null)
            {
                if (MessageBox.Show(text + Environment.NewLine + Environment.NewLine + "Open the link?", WindowTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    HyperlinkClicked(this, new HyperlinkClickedEventArgs());
                }
                return;
            }
            MessageBox.Show(text, WindowTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public string FileName { get; private set; }

        /// <summary>
        /// Only the folder-picker mode is stood in for.
        /// </summary>
        public CommonFileDialogResult ShowDialog()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dialog.SelectedPath;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}
