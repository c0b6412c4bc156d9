/*
 * Backs the folder-selection page. Once the user has ticked the privacy-policy box, the select
 * command opens a folder dialog and checks that the folder is writable. It then builds the file
 * inventory, loads the scanners and moves to the requirements-validation page. Setting InputFolder
 * also recomputes AssessmentName through the shared assessment builder's file-management service.
 * Initialize must run first, because it creates the commands and ties AcceptPrivacyPolicy to the
 * select command's enabled state. The other commands show the terms page and open or close a modal
 * that lists supported technologies.
 */
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Properties;
using Zenletia.AssessmentWizard.Services.Interfaces;
using Zenletia.AssessmentWizard.Utilities;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Zenletia.AssessmentWizard.Views;
using Microsoft.Practices.Prism.Events;
using Mobilize.Common.Notifier;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TimePunch.Metro.Wpf.ViewModel;

namespace Zenletia.AssessmentWizard.ViewModels
{
    public class SelectDirectoryViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared service hub from the container; its FilesManagement opens the folder dialog and
        /// derives the assessment name from the folder.
        /// </summary>
        IAssessmentBuilder assessmentBuilder;
        /// <summary>
        /// Null until OpenSupportedTechnologiesModal first runs, so the close command relies on the
        /// modal having been shown before.
        /// </summary>
        private SupportedTechnologiesModal technologiesDetails;

        public SelectDirectoryViewModel(IEventAggregator eventAggregator,
            IAssessmentBuilder assessmentBuilder)
            : base(null)
        {
            this.assessmentBuilder = assessmentBuilder;
        }
        #region Public Command properties
        public ICommand AboutCommand
        {
            get { return GetPropertyValue(() => AboutCommand); }
            set { SetPropertyValue(() => AboutCommand, value); }
        }

        public ICommand SupportedTechnologiesCommand
        {
            get { return GetPropertyValue(() => SupportedTechnologiesCommand); }
            set { SetPropertyValue(() => SupportedTechnologiesCommand, value); }
        }

        public ICommand CloseTechnologiesModalCommand
        {
            get { return GetPropertyValue(() => CloseTechnologiesModalCommand); }
            set { SetPropertyValue(() => CloseTechnologiesModalCommand, value); }
        }

        /// <summary>
        /// Bound to the terms checkbox; its current value is exactly the enabled state of
        /// SelectDirectoryCommand and is checked again before navigation.
        /// </summary>
        public bool AcceptPrivacyPolicy
        {
            get { return GetPropertyValue(() => AcceptPrivacyPolicy); }
            set { SetPropertyValue(() => AcceptPrivacyPolicy, value); }
        }

        /// <summary>
        /// Fixed documentation address exposed for binding; it has no setter and raises no change
        /// notification.
        /// </summary>
        public string ModulesDependenciesUrl { get { return "https://www.vendor.example/assessment-wizard-documentation"; } }
        #endregion
        #region Public vairable properties
        public string InputFolder
        {
            get { return GetPropertyValue(() => InputFolder); }
            set
            {
                SetPropertyValue(() => InputFolder, value);
                // Each new folder replaces AssessmentName with whatever UpdateInputFolder derives
                // from it, so the name always follows the last folder set, including the one set
                // by ExecuteSelectDirectoryCommand.
                AssessmentName = this.assessmentBuilder.FilesManagement.UpdateInputFolder(InputFolder);
            }
        }

        public string AssessmentName
        {
            get { return GetPropertyValue(() => AssessmentName); }
            set
            {
                SetPropertyValue(() => AssessmentName, value);
            }
        }
        #endregion

        #region Public Command properties

        public ICommand CreateAssessmentCommand
        {
            get { return GetPropertyValue(() => CreateAssessmentCommand); }
            set { SetPropertyValue(() => CreateAssessmentCommand, value); }
        }

        public ICommand SelectDirectoryCommand
        {
            get { return GetPropertyValue(() => SelectDirectoryCommand); }
            set { SetPropertyValue(() => SelectDirectoryCommand, value); }
        }

        #endregion

        #region Private Properties
        /// <summary>
        /// Looked up from application resources on every access; 'as' yields null if the resource
        /// has another type, and FindResource throws if the key is absent.
        /// </summary>
        private WizardViewModelLocator ViewModelLocator
        {
            get { return Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator; }
        }
        #endregion

        #region CanExcute methods

        public void CanExecuteSelectDirectoryCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = AcceptPrivacyPolicy;
        }
        #endregion

        #region Overriden methods

        public override void Initialize()
        {
            SelectDirectoryCommand = RegisterCommand(ExecuteSelectDirectoryCommand, CanExecuteSelectDirectoryCommand);
            AboutCommand = RegisterCommand(ExecuteAboutCommand, CanExecuteAboutCommand);
            SupportedTechnologiesCommand = RegisterCommand(ExecuteSupportedTechnologiesCommand, CanExecuteSupportedTechnologiesCommand);
            CloseTechnologiesModalCommand = RegisterCommand(ExecuteCloseTechnologiesModalCommand, CanExecuteCloseTechnologiesModalCommand);

            // Registers SelectDirectoryCommand against AcceptPrivacyPolicy so that ticking or
            // clearing the checkbox can refresh the command's enabled state.
            AddPropertyChangedNotification(() => AcceptPrivacyPolicy, SelectDirectoryCommand);
        }

        public override void InitializePage(object extraData)
        {
        }

        #endregion


        public void ExecuteSelectDirectoryCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            string selectedFolder = "";
            string notValidSelectedFolder = "You did not select a folder";

            // The chosen path comes back through the out parameter; an empty string means nothing
            // was chosen.
            assessmentBuilder.FilesManagement.OpenFolderDialog(out selectedFolder, "Test Assessment");

            // A cancelled dialog leaves InputFolder unchanged, so a folder chosen earlier is
            // checked and used again.
            if (!String.IsNullOrEmpty(selectedFolder))
            {
                InputFolder = selectedFolder;
            }

            // Write access is checked with a new FilesManagement instance rather than the
            // builder's; an empty InputFolder reaches the "did not select" message only if this
            // check returns false for it.
            FilesManagement filesmanagement = new FilesManagement();
            if (!filesmanagement.HasWriteAccessToFolder(InputFolder))
            {
                // Both failure branches log the message as an error, show it in a message box and
                // return before any cursor change or inventory work.
                if (String.IsNullOrEmpty(InputFolder))
                {
                    notValidSelectedFolder = "You did not select a folder";
                    NotifierMessageService.InstanceNotifier.Log(notValidSelectedFolder, MessageTypes.Error);
                    MessageBox.Show(notValidSelectedFolder);
                    return;
                }
                else
                {
                    notValidSelectedFolder = "You do not have access to write on this folder " + InputFolder;
                    NotifierMessageService.InstanceNotifier.Log(notValidSelectedFolder, MessageTypes.Error);
                    MessageBox.Show(notValidSelectedFolder);
                    return;
                }
            }

            // Wait cursor covers the inventory and scanner loading, which are called directly from
            // this handler.
            Mouse.OverrideCursor = Cursors.Wait;

            var assessmentManagementService = ViewModelLocator.AssessmentBuilder.AssessmentManagementService;

            // Inventory is set up for the chosen folder before the scanners are loaded, and both
            // calls return before navigation starts.
            assessmentManagementService.SetupFilesInventory(InputFolder);
            ViewModelLocator.AssessmentBuilder.AssessmentLoader.LoadScanners();
            // The cursor is cleared before moving on and again afterwards, so it is reset whether
            // or not navigation happens.
            if (AcceptPrivacyPolicy)
            {
                Mouse.OverrideCursor = null;
                ViewModelLocator.MainWindowViewModel.NavigationService.NextView(Windows.ValidateRequirements);
            }

            Mouse.OverrideCursor = null;
        }

        #region Command Methods

        private void CanExecuteAboutCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        private void CanExecuteSupportedTechnologiesCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }
        private void CanExecuteCloseTechnologiesModalCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        private void ExecuteAboutCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            // Reaches the main window view model through the locator resource; GoToView also
            // updates its CurrentPage to the terms page.
            var viewModelLocator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            viewModelLocator.MainWindowViewModel.GoToView(Windows.TermsAndConditions);
        }

        private void ExecuteSupportedTechnologiesCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            // sender must be the hosting Page; any other sender makes the cast throw
            // InvalidCastException.
            OpenSupportedTechnologiesModal((Page)sender);
        }

        private void ExecuteCloseTechnologiesModalCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            technologiesDetails.Close();
        }

        private void OpenSupportedTechnologiesModal(Page page)
        {

            // Records the opening as a navigation event before the modal is created.
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent", new System.Collections.Generic.Dictionary<string, string>
            {
                { "Value", "SupportedTechnologiesModal" }
            });
            Mouse.OverrideCursor = Cursors.Wait;

            technologiesDetails = new SupportedTechnologiesModal();
            // The modal is placed 60 right and 40 down from the page's top-left corner in screen
            // coordinates; a page at screen (100, 200) gives Left 160 and Top 240.
            Point p = page.PointToScreen(new System.Windows.Point(0, 0));
            technologiesDetails.Left = p.X + 60;
            technologiesDetails.Top = p.Y + 40;
            // ShowDialog blocks until the modal closes, which ExecuteCloseTechnologiesModalCommand
            // does through the stored field.
            technologiesDetails.ShowDialog();
        }

        #endregion // Command Methods
    }

}
