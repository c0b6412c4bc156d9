/*
 * Builds the abort page from its markup, which shows a cancellation notice, a comment and e-mail
 * form, and buttons to view or send the log or to cancel.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.ViewModels;
using Zenletia.OnlineUX.APIWrapper;
using Zenletia.OnlineUX.APIWrapper.DTOs;
using ZenleTia.VBUMigration.UAppOutputFileContent.Org.Webservices.Dtodefs;
using Mobilize.Common.Assessment;
using Mobilize.Common.Notifier;
using Mobilize.Common.Notifier.DTOs;
using System.Windows;
using System.Windows.Controls;
using TimePunch.Metro.Wpf.Controller;

namespace Zenletia.AssessmentWizard.Views
{
    public partial class AbortedView : Page
    {
        public AbortedView()
        {
            InitializeComponent();
        }
    }
}
