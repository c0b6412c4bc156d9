/*
 * Shows the product name and a read-only license text. The constructor takes an RTF entry out of
 * the assembly's compiled WPF resources and loads it into the rich text box.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.ViewModels;
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace Zenletia.AssessmentWizard.Views
{
    public partial class AboutView : Page
    {
        public AboutView()
        {
            InitializeComponent();
            var rtfFile = GetLicense();
            rtfBox.Selection.Load(rtfFile, DataFormats.Rtf);
        }

        private Stream GetLicense()
        {
            Stream rtfStream = null;
            const string Rtf = "eula_en-us.rtf";
            // Scans every entry of the assembly's g.resources and takes the value of any entry
            // whose key contains the RTF name as a stream. If several match, the last one wins;
            // with no match the result is null.
            var reader = new ResourceReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("AssessmentWizard.g.resources"));
            foreach (System.Collections.DictionaryEntry d in reader)
            {
                if (d.Key.ToString().Contains(Rtf))
                {
                    rtfStream = d.Value as Stream;
                }
            }
            return rtfStream;
        }
    }
}
