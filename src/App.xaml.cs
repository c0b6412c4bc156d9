/*
 * Application entry point that wires global error handling, builds the wizard kernel and does
 * one-time setup after the first page loads. Startup attaches the unhandled-exception handlers,
 * creates and initialises the kernel, and may log the user in from stored settings; any failure
 * there is logged and routed to the aborted page. When loading completes, the studio environment
 * is chosen, the log file is configured and the run mode is reported, in that order. Every error
 * path ends in ExceptionMessageBox, which uses the ViewModelLocator resource declared in App.xaml
 * to switch the main window to the aborted view.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using Zenletia.AssessmentWizard.Core;
using Mobilize.Common.Notifier;
using Mobilize.Common.Notifier.DTOs;
using Ookii.Dialogs.Wpf;
using TimePunch.Metro.Wpf.Controller;

namespace Zenletia.AssessmentWizard
{
    public partial class App : Application
    {
        /// <summary>
        /// Set after the first OnLoadCompleted, so the environment switch, log setup and mode
        /// report run only once even if the event fires again.
        /// </summary>
        private bool loaded;

        private readonly string contactLink = "http://examplevendor.example/contact/";

        /// <summary>
        /// Shows the aborted view with the given error message.
        /// </summary>
        public void ExceptionMessageBox(Exception ex, string message)
        {
            // Looks up the locator declared in App.xaml. The flags below put the aborted page into
            // its unexpected-error state and clear the cancelled and upload-failure states before
            // navigating there, so the page shows the caller's message rather than a cancel
            // notice.
            var locator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            locator.AbortedViewModel.UnexpectedError = true;
            locator.AbortedViewModel.Cancelled = false;
            locator.AbortedViewModel.CannotUpload = false;
            locator.AbortedViewModel.ErrorMessage = message;
            locator.MainWindowViewModel.NavigationService.NextView(ViewModels.Windows.Aborted);
        }

        private void UnhandledExceptionModal(string message)
        {
            // A missing app name falls back to an empty title. Task dialogs need OS support;
            // without it a plain message box with the same content and no footer link is shown.
            string appName = NotifierMessageService.InstanceNotifier.AppName ?? "";
            string content = message;
            if (TaskDialog.OSSupportsTaskDialogs)
            {
                using (var dialog = new TaskDialog())
                {
                    dialog.WindowTitle = appName;
                    dialog.MainInstruction = Assessment.App_ExceptionMessageBox_whoops_something_went_wrong;
                    dialog.Content = content;
                    dialog.Footer = "Contact us to help you with this issue <a href=\"http://examplevendor.example/contact/\">ExampleVendor/Contact</a>";
                    dialog.FooterIcon = TaskDialogIcon.Warning;
                    dialog.EnableHyperlinks = true;
                    var okButton = new TaskDialogButton(ButtonType.Ok);
                    dialog.Buttons.Add(okButton);
                    dialog.HyperlinkClicked += TaskDialogHyperLinkClicked;
                    dialog.ShowDialog();
                }
            }
            else
            {
                MessageBox.Show(content, appName, MessageBoxButton.OK);
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                // Handlers go in first, so that anything thrown from here on, on the UI thread or
                // on other threads, is logged and shown on the aborted page.
                Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                DispatcherUnhandledException += App_DispatcherUnhandledException;
                Application.Current.DispatcherUnhandledException += CurrentDispatcherUnhandledException;
                AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;

                // The kernel instance must exist before its controller is initialised.
                // CheckLocalSettings then runs before base.OnStartup raises the Startup event.
                Kernel.Instance = new WizardKernel();
                Kernel.Instance.Controller.Init();

                CheckLocalSettings();
                base.OnStartup(e);
            }
            catch (Exception ex)
            {
                // Startup failures are logged by message only and then shown on the aborted page.
                NotifierMessageService.InstanceNotifier.Log(ex.Message, MessageTypes.Error);
                ExceptionMessageBox(ex, ex.Message);
            }
        }

        protected override void OnLoadCompleted(NavigationEventArgs e)
        {
            base.OnLoadCompleted(e);
            if (loaded)
            {
                return;
            }

            // Order matters: the environment switch sets the window title from the chosen host,
            // the logger is configured next, and the execution mode is reported last.
            SwitchEnv();
            NotifierMessageService.InstanceNotifier.Setup(CreateLogConfiguration());
            ReportExecutionMode();
            loaded = true;
        }

        private LogConfigurationDto CreateLogConfiguration()
        {
            // The log file sits under the roaming application data folder in fixed vendor and
            // product subfolders. The name comes from the executing assembly and the version from
            // its file's ProductVersion.
            return new LogConfigurationDto
            {
                OutputFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mobilize.Net", "AssessmentWizard", "AssessmentWizard.log"),
                AppName = Assembly.GetExecutingAssembly().GetName().Name,
                AppVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion
            };
        }

        private void ReportExecutionMode()
        {
            // Online only when an internet connection and studio information are both present,
            // otherwise Standalone; for example, connected but without studio info reports
            // Standalone. The two inputs are then sent as separate events, each queried again.
            string executionMode = SettingHelper.HasInternetConnection() && SettingHelper.HasStudioInfo() ? "Online" : "Standalone";
            ExecutionData.Instance.Collector.ReportEvent("WizardEvent", new Dictionary<string, string> { { "ExecutionMode", executionMode } });
            ExecutionData.Instance.Collector.ReportEvent("WizardEvent", new Dictionary<string, string> { { "HasInternetConnection", SettingHelper.HasInternetConnection().ToString() } });
            ExecutionData.Instance.Collector.ReportEvent("WizardEvent", new Dictionary<string, string> { { "HasStudioInfo", SettingHelper.HasStudioInfo().ToString() } });
        }

        private void CheckLocalSettings()
        {
            // Logon is skipped only when the app is neither running locally nor has studio
            // information. In every other case the login view model is asked to log on with the
            // current studio and connectivity flags. If the resource is not a
            // WizardViewModelLocator, nothing happens.
            if (!SettingHelper.IsRunningLocal() && !SettingHelper.HasStudioInfo())
            {
                return;
            }

            var locator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            locator?.LoginViewModel.LogOn(SettingHelper.HasStudioInfo(), SettingHelper.HasInternetConnection());
        }

        private void SwitchEnv()
        {
            // Maps the configured studio environment name, ignoring case, to how many times the
            // host list is advanced: Staging 1, qa 2, dev 3, local 4, Demo 5. A null or
            // unrecognised name leaves the title unchanged.
            string environment = SettingHelper.StudioEnv();
            if (environment != null)
            {
                if (environment.Equals("Staging", StringComparison.OrdinalIgnoreCase))
                {
                    SwitchTimes(1);
                }
                if (environment.Equals("qa", StringComparison.InvariantCultureIgnoreCase))
                {
                    SwitchTimes(2);
                }
                if (environment.Equals("dev", StringComparison.OrdinalIgnoreCase))
                {
                    SwitchTimes(3);
                }
                if (environment.Equals("local", StringComparison.OrdinalIgnoreCase))
                {
                    SwitchTimes(4);
                }
                if (environment.Equals("Demo", StringComparison.OrdinalIgnoreCase))
                {
                    SwitchTimes(5);
                }
            }
        }

        private void SwitchTimes(int times)
        {
            var locator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            string host = string.Empty;
            // Only the host returned by the last NextHost call is kept; for dev, three calls are
            // made and the third host is used. Without a locator the host stays null.
            for (int i = 0; i < times; i++)
            {
                host = locator?.AssessmentBuilder.StudioServices.NextHost();
            }

            string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            // A non-empty host is appended to the assembly name in the window title as Name-host;
            // otherwise the title is just the assembly name. Nothing is set while no main window
            // exists.
            if (!string.IsNullOrEmpty(host))
            {
                if (Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.Title = assemblyName + "-" + host;
                }
            }
            else if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Title = assemblyName;
            }
        }

        private void ReportUnhandledException(DispatcherUnhandledExceptionEventArgs e)
        {
            // The user sees a fixed generic message, and the exception text goes only to the log.
            // When no exception is available, a generic one is created so that both the log and
            // the aborted page still get an entry.
            string message = "Something went wrong while trying to execute the analysis.";
            if (e != null && e.Exception != null)
            {
                NotifierMessageService.InstanceNotifier.Log("Exeption " + message + " " + e.Exception.Message, MessageTypes.Error);
                ExceptionMessageBox(e.Exception, message);
                return;
            }

            var exception = new Exception("Whoops Houston we have a problem, something went wrong");
            NotifierMessageService.InstanceNotifier.Log(exception.Message, MessageTypes.Error);
            ExceptionMessageBox(exception, message);
        }

        private void CurrentDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ReportUnhandledException(e);
            // Marking the exception handled keeps WPF from shutting the application down after the
            // aborted page is shown; the other two dispatcher handlers do the same.
            e.Handled = true;
        }

        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ReportUnhandledException(e);
            e.Handled = true;
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ReportUnhandledException(e);
            e.Handled = true;
        }

        private void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string message = "Something went wrong while trying to execute the analysis.";
            // Failures raised off the UI thread. An Exception object is logged in full, with its
            // stack trace, and shown on the aborted page; any other thrown object is only logged,
            // with no page change. This event has no Handled flag to set.
            if (e != null && e.ExceptionObject != null)
            {
                if (e.ExceptionObject is Exception)
                {
                    NotifierMessageService.InstanceNotifier.Log(e.ExceptionObject.ToString(), MessageTypes.Error);
                    ExceptionMessageBox(e.ExceptionObject as Exception, message);
                    return;
                }

                NotifierMessageService.InstanceNotifier.Log(e.ExceptionObject.ToString(), MessageTypes.Error);
                return;
            }

            var exception = new Exception("Whoops! Houston we have a problem, something went wrong");
            NotifierMessageService.InstanceNotifier.Log(e.ToString(), MessageTypes.Error);
            ExceptionMessageBox(exception, message);
        }

        private void TaskDialogHyperLinkClicked(object sender, HyperlinkClickedEventArgs e)
        {
            // Opens the contact page with the shell's default handler, whichever footer link was
            // clicked.
            Process.Start(contactLink);
        }
    }
}
