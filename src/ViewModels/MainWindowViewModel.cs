/*
 * Drives the wizard's main window: it holds the current page and status flags, builds the
 * navigation service and wires window-level commands. Page moves go through GoToView or
 * ExecuteNextCommand, which set CurrentPage first and then ask NavigationService for that view;
 * other view models reach this instance through the application's ViewModelLocator resource.
 * Closing records an event, closes the collector session, finishes the wizard on the completion
 * view model and publishes a close message. Link commands open vendor web pages in the default
 * browser. Initialize must run before any command or NavigationService is used, since all of them
 * are created there.
 */
using System;
using System.Windows.Input;
using Zenletia.AssessmentWizard.Properties;

using TimePunch.Metro.Wpf.ViewModel;

using Microsoft.Practices.Prism.Commands;
using Zenletia.AssessmentWizard.Navigation;
using Microsoft.Practices.Prism.Events;
using Zenletia.AssessmentWizard.Navigation.Events;
using System.Windows;
using Zenletia.AssessmentWizard.Navigation.Interfaces;
using Zenletia.AssessmentWizard.Utilities;
using TimePunch.Metro.Wpf.Events;
using Mobilize.Common.Notifier;
using System.Diagnostics;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Zenletia.AssessmentWizard.Core;

namespace Zenletia.AssessmentWizard.ViewModels
{
    /// <summary>
    /// A view model that represents the main window of the application
    /// </summary>
    public class MainWindowViewModel : MainWindowViewModelBase
    {
        #region Commands

        /// <summary>
        /// These link and navigation commands are created in Initialize and are null until it runs.
        /// </summary>
        public DelegateCommand ContactCommand { get; set; }
        public DelegateCommand MobilizeCommand { get; set; }
        public DelegateCommand NextCommand { get; set; }

        public DelegateCommand ReadTermsCommand { get; set; }
        readonly IAssessmentBuilder assessmentBuilder;
        /// <summary>
        /// Created in Initialize and given NextCommand, MobilizeCommand and ContactCommand;
        /// ReadTermsCommand is not subscribed to it.
        /// </summary>
        ICommandNotifier commandNotifier;

        #endregion

        #region Public Members

        public ICommand AboutCommand
        {
            get { return GetPropertyValue(() => AboutCommand); }
            set { SetPropertyValue(() => AboutCommand, value); }
        }

        public bool Canceled
        {
            get { return GetPropertyValue(() => Canceled); }
            set { SetPropertyValue(() => Canceled, value); }
        }

        public bool WithWarnings
        {
            get { return GetPropertyValue(() => WithWarnings); }
            set { SetPropertyValue(() => WithWarnings, value); }
        }

        public Windows CurrentPage
        {
            get { return GetPropertyValue(() => CurrentPage); }
            set { SetPropertyValue(() => CurrentPage, value); }
        }

        public bool InProcess
        {
            get { return GetPropertyValue(() => InProcess); }
            set { SetPropertyValue(() => InProcess, value); }
        }

        /// <summary>
        /// Built in Initialize with the event aggregator and the locator resource; GoToView,
        /// ExecuteNextCommand and other view models call NextView on it.
        /// </summary>
        public INavigationService NavigationService { get; set; }

        public string SettingUpSolution
        {
            get
            {
                return GetPropertyValue(() => SettingUpSolution);
            }
            set { SetPropertyValue(() => SettingUpSolution, value); }
        }

        public string SolutionID
        {
            get
            {
                return GetPropertyValue(() => SolutionID);
            }
            set { SetPropertyValue(() => SolutionID, value); }
        }

        public bool Uploaded
        {
            get
            {
                return GetPropertyValue(() => Uploaded);
            }
            set { SetPropertyValue(() => Uploaded, value); }
        }

        #endregion


        public MainWindowViewModel(IAssessmentBuilder assessmentBuilder)
        {
            this.assessmentBuilder = assessmentBuilder;
        }

        /// <summary>
        /// Handles the <see cref="CanExecuteRoutedEventArgs"/> from the <see cref="ICommand"/> of the <see cref="ApplicationCommands.Close"/> command.
        /// </summary>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance that holds the event's data to be used to to determine whether the current application can close.</param>
        public override void CanExecuteCloseCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// NextCommand is enabled only on the Completed or Login page, and then only while neither
        /// InProcess nor Canceled is set; every other page leaves it disabled.
        /// </summary>
        public bool CanExecuteNextCommand()
        {
            bool result = false;

            if (CurrentPage == Windows.Completed || CurrentPage == Windows.Login)
            {
                if (CurrentPage == Windows.InProgress)
                {
                    result = false;
                }
                else
                {
                    result = !InProcess && !Canceled;
                }
            }

            return result;
        }

        public void ExecuteCloseCommand()
        {
            // The collector session is closed first, then the completion view model finishes the
            // wizard, and only then is the close message published with false.
            ExecutionData.Instance.Collector.CloseSession(3000);
            var viewLocator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            viewLocator.CompleteViewModel.FinishAssessmentWizard();
            EventAggregator.PublishMessage(new CloseApplicationCommand(false));
        }

        public void ExecuteNextCommand()
        {
            // The assignment moves CurrentPage to the next enum value and passes that new value
            // on, so page order follows the numeric order of Windows; from value 2 it navigates to
            // 3.
            NavigationService.NextView(CurrentPage = CurrentPage + 1);
        }

        public void ExecuteReadTermsCommand()
        {
            GoToView(Windows.SelectDirectory);
        }

        public void GoToView(Windows page)
        {
            // CurrentPage is updated before navigating, so bound state and CanExecuteNextCommand
            // already see the target page.
            CurrentPage = page;

            NavigationService.NextView(CurrentPage);
        }

        private bool CanExecuteReadTermsCommand()
        {
            return true;
        }

        public override void Initialize()
        {
            // Everything is created inside one try block: if a step throws, the error is logged
            // and every command or service created after that step stays null.
            try
            {
                commandNotifier = new Utilities.CommandNotifier();
                RegisterApplicationCommand(ApplicationCommands.Close, ExecuteCloseCommand, CanExecuteCloseCommand);

                NextCommand = new DelegateCommand(ExecuteNextCommand,
                  CanExecuteNextCommand);

                ReadTermsCommand = new DelegateCommand(ExecuteReadTermsCommand,
                  CanExecuteReadTermsCommand);

                commandNotifier.SubscribeCommand(NextCommand);

                MobilizeCommand = new DelegateCommand(ExecuteMobilizeCommand);
                commandNotifier.SubscribeCommand(MobilizeCommand);

                ContactCommand = new DelegateCommand(ExecuteContactCommand);
                commandNotifier.SubscribeCommand(ContactCommand);

                // The locator resource is cast with 'as', so the navigation service receives null
                // if that resource has another type.
                NavigationService = new NavigationService(EventAggregator, Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator);
                AboutCommand = RegisterCommand(ExecuteAboutCommand, CanExecuteAboutCommand);

                AddPropertyChangedNotification(() => CurrentPage);
                AddPropertyChangedNotification(() => WithWarnings);
            }
            catch (Exception exception)
            {
                NotifierMessageService.InstanceNotifier.Log(exception.ToString(), MessageTypes.Error);
            }
        }

        /// <summary>
        /// Routed handler for ApplicationCommands.Close; it records a navigation event and then
        /// runs the same shutdown as the public overload.
        /// </summary>
        private void ExecuteCloseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            ExecutionData.Instance.Collector.ReportEvent("NavigationEvent", new System.Collections.Generic.Dictionary<string, string>
            {
                { "Value", "CloseAssessmentWizard" }
            });
            this.ExecuteCloseCommand();
        }

        public void NavigateToLogin()
        {
            // Sets CurrentPage and publishes a NavigateToLogin message instead of calling
            // NavigationService, leaving the view change to whoever subscribes.
            CurrentPage = Windows.Login;

            EventAggregator.PublishMessage(new NavigateToLogin());
        }

        #region Command Methods


        private void CanExecuteAboutCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }
        private void ExecuteAboutCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            // Opens the terms-of-use page through the shell so the default browser handles it,
            // unlike the page-level AboutCommand, which navigates inside the wizard.
            Process.Start("https://www.vendor.example/terms-of-use");
        }

        private void ExecuteContactCommand()
        {
            // Contact and MobilizeCommand open vendor web pages the same way.
            System.Diagnostics.Process.Start("http://vendor.example/contact/");
        }

        private void ExecuteMobilizeCommand()
        {
            System.Diagnostics.Process.Start("http://vendor.example/");
        }

        #endregion // Command Methods
    }
}
