/*
 * Drives the sign-in page: it takes an e-mail address and password, checks the address format
 * locally, and then asks the assessment builder's studio services to log in on a thread-pool
 * thread. On success it moves the main window on to directory selection. At startup, Initialize
 * decides whether the page is needed at all: stored studio info, or no reported connection, goes
 * straight to directory selection through LogOn. Busy, Error, AcceptPrivacyPolicy and Username are
 * shared with the bound view, and the sign-in command's enabled state is recomputed whenever
 * Username, Busy or AcceptPrivacyPolicy change. Other view models are reached through the
 * application-wide ViewModelLocator resource.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq.Expressions;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenletia.AssessmentWizard.Core;
using Zenletia.AssessmentWizard.Navigation.Events;
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using TimePunch.Metro.Wpf.Controller;
using TimePunch.Metro.Wpf.ViewModel;

namespace Zenletia.AssessmentWizard.ViewModels
{
    public class LoginViewModel : MainWindowViewModelBase
    {
        /// <summary>
        /// Set to true by GetOsName and never reset here.
        /// </summary>
        private bool execute;
        private readonly IAssessmentBuilder assessmentBuilder;
        private string osName = string.Empty;
        /// <summary>
        /// Opened by the sign-up command with Process.Start, which hands it to the system's default
        /// handler.
        /// </summary>
        private readonly string mobilizeregister = "http://signup.example/register";
        
        public LoginViewModel(IAssessmentBuilder assessmentBuilder)
        {
            this.assessmentBuilder = assessmentBuilder;
            // Starts idle, so the sign-in command can become enabled once a username is typed and
            // the policy is accepted.
            Busy = false;
        }

        public string OsName
        {
            get { return osName; }
            set { osName = value; }
        }

        public ICommand AboutCommand
        {
            get { return GetPropertyValue(() => AboutCommand); }
            set { SetPropertyValue(() => AboutCommand, value); }
        }

        public bool AcceptPrivacyPolicy
        {
            get { return GetPropertyValue(() => AcceptPrivacyPolicy); }
            set { SetPropertyValue(() => AcceptPrivacyPolicy, value); }
        }

        public ICommand AcceptPrivacyPolicyCommand
        {
            get { return GetPropertyValue(() => AcceptPrivacyPolicyCommand); }
            set { SetPropertyValue(() => AcceptPrivacyPolicyCommand, value); }
        }

        public bool Busy
        {
            get { return GetPropertyValue(() => Busy); }
            set { SetPropertyValue(() => Busy, value); }
        }

        public Control Control { get; set; }

        public string Error
        {
            get { return GetPropertyValue(() => Error); }
            set { SetPropertyValue(() => Error, value); }
        }

        public ICommand ForgotCommand
        {
            get { return GetPropertyValue(() => ForgotCommand); }
            set { SetPropertyValue(() => ForgotCommand, value); }
        }

        public string Parameters
        {
            get { return GetPropertyValue(() => Parameters); }
            set { SetPropertyValue(() => Parameters, value); }
        }

        /// <summary>
        /// The view passes in the PasswordBox control itself, because PasswordBox.Password is not a
        /// dependency property and cannot be bound.
        /// </summary>
        public PasswordBox Password { get; set; }

        public ICommand SignInCommand
        {
            get { return GetPropertyValue(() => SignInCommand); }
            set { SetPropertyValue(() => SignInCommand, value); }
        }

        public ICommand SignUpCommand
        {
            get { return GetPropertyValue(() => SignUpCommand); }
            set { SetPropertyValue(() => SignUpCommand, value); }
        }

        public string Username
        {
            get { return GetPropertyValue(() => Username); }
            set { SetPropertyValue(() => Username, value); }
        }

        /// <summary>
        /// True when SettingHelper.HasInternetConnection() reports no connection. It is evaluated
        /// again on every read, so two reads in a row can disagree.
        /// </summary>
        internal bool Local
        {
            get { return !SettingHelper.HasInternetConnection(); }
        }

        /// <summary>
        /// Keeps a copy of the password taken from Password, so that the thread-pool sign-in and
        /// Login never touch the UI control.
        /// </summary>
        internal string PasswordValue
        {
            get { return GetPropertyValue(() => PasswordValue); }
            set { SetPropertyValue(() => PasswordValue, value); }
        }
        /// <summary>
        /// Set to true by DomainMapper when a domain cannot be converted to ASCII; nothing in this
        /// class resets it.
        /// </summary>
        private bool InvalidEmail { get; set; }

        
        /// <summary>
        /// Looked up in the application resources on every access; the as cast gives null if the
        /// resource is not a WizardViewModelLocator.
        /// </summary>
        private WizardViewModelLocator ViewModelLocator
        {
            get { return Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator; }
        }

        public void CanExecuteAcceptPrivacyPolicyCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        public void ExecuteAcceptPrivacyPolicyCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            AcceptPrivacyPolicy = !AcceptPrivacyPolicy;
        }

        public override void Initialize()
        {
            SignInCommand = RegisterCommand(ExecuteSignInCommand, CanExecuteSignInCommand, true);
            SignUpCommand = RegisterCommand(ExecuteSignUpCommand, CanExecuteSignUp, true);
            ForgotCommand = RegisterCommand(ExecuteForgotCommand, CanExecuteForgot, true);
            AboutCommand = RegisterCommand(ExecuteAboutCommand, CanExecuteAboutCommand, true);
            AcceptPrivacyPolicyCommand = RegisterCommand(ExecuteAcceptPrivacyPolicyCommand, CanExecuteAcceptPrivacyPolicyCommand, true);
            // These three registrations re-query SignInCommand whenever an input of
            // CanExecuteSignInCommand changes, so the button never keeps a stale enabled state.
            AddPropertyChangedNotification("Username", SignInCommand);
            AddPropertyChangedNotification("Busy", SignInCommand);
            AddPropertyChangedNotification(() => AcceptPrivacyPolicy, SignInCommand);
            var viewModelLocator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            var completeViewModel = viewModelLocator.CompleteViewModel;
            var mainWindowViewModel = viewModelLocator.MainWindowViewModel;

            // Records the connection state as checked at this moment; a later sign-in sets it to
            // true again.
            completeViewModel.Online = !Local;
            AcceptPrivacyPolicy = false;

            // There are three start paths: stored studio info logs on online and skips the page,
            // no connection logs on without the requirement check, and otherwise the login page is
            // shown.
            if (SettingHelper.HasStudioInfo())
            {
                LogOn(true, true);
            }
            else if (Local)
            {
                completeViewModel.CheckReq = false;
                // LogOn only ever sets Online to true, so when no connection is reported here, the
                // false value set above stays.
                LogOn(!Local, true);
            }
            else
            {
                mainWindowViewModel.CurrentPage = Windows.Login;
            }
        }

        /// <summary>
        /// Retries Login and maps its three-valued result to Error. Null means the server could not
        /// be reached; false means the credentials were rejected, and it also opens the local
        /// results; true clears the error. It then signals state, which must be a WaitHandle[]
        /// whose first entry is an AutoResetEvent, so that a thread waiting on that event can
        /// resume; any other shape throws on the cast before the signal.
        /// </summary>
        public void LoginAgain(object state)
        {
            var logged = ViewModelLocator.LoginViewModel.Login();
            if (!logged.HasValue)
            {
                Error = "Unable to contact server, please check your internet connection.";
            }
            else if (!logged.Value)
            {
                Error = "Username and password do not match.";
                ViewModelLocator.CompleteViewModel.OpenLocalResults();
            }
            else
            {
                Error = string.Empty;
            }
            ((AutoResetEvent)((WaitHandle[])state)[0]).Set();
        }

        /// <summary>
        /// Copies the password on the calling UI thread and rejects an empty one at once. The rest
        /// runs on a thread-pool thread, so the server call does not block the window.
        /// </summary>
        internal void ExecuteSignInCommand(object sender, ExecutedRoutedEventArgs args)
        {
            var viewmodelLocator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            viewmodelLocator.CompleteViewModel.Online = true;
            PasswordValue = Password.Password;
            if (string.IsNullOrEmpty(PasswordValue))
            {
                Error = "A password is required";
                return;
            }
            // Busy is set before the work is queued, so a second click finds SignInCommand
            // disabled. Busy and InProcess stay set for the whole attempt, until both are cleared
            // at the end.
            Busy = true;
            ThreadPool.QueueUserWorkItem(x =>
            {
                viewmodelLocator.MainWindowViewModel.InProcess = true;
                // Trimming applies only to the format check; Login still sends Username exactly as
                // typed. An e-mail never typed is null and fails the check like any other.
                var user = Username?.Trim();
                if (IsValidEmail(user))
                {

                    var validated = Login();
                    if (!validated.HasValue)
                    {
                        Error = "Unable to contact server, please check your internet connection.";
                    }
                    else if (!validated.Value)
                    {
                        Error = "Email and password do not match. Please try again.";
                    }
                    else
                    {
                        var mainViewModel = viewmodelLocator.MainWindowViewModel;
                        Error = string.Empty;
                        var currentPage = mainViewModel.CurrentPage;
                        // Advances to the page that follows the current one in Windows order, then
                        // publishes NavigateToSelectDirectory for the navigation handlers.
                        mainViewModel.CurrentPage = currentPage + 1;
                        EventAggregator.PublishMessage(new NavigateToSelectDirectory());
                    }
                }
                else
                {
                    Error = "Invalid Email address, please correct and try again.";
                }
                viewmodelLocator.MainWindowViewModel.InProcess = false;
                Busy = false;
                return;
            });
        }
        /// <summary>
        /// Returns null when no connection is reported, or when there is neither a username nor a
        /// stored token; otherwise it returns the studio service's answer. A non-empty Username
        /// wins: credentials are sent with PasswordValue, and the token from
        /// SettingHelper.StudioToken() is used only when Username is empty. It reads the locator's
        /// LoginViewModel, not necessarily this instance.
        /// </summary>
        internal bool? Login()
        {
            var viewmodelLocator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            var loginViewModel = viewmodelLocator.LoginViewModel;
            var tokenFile = SettingHelper.StudioToken();
            if (SettingHelper.HasInternetConnection())
            {
                if (!string.IsNullOrEmpty(loginViewModel.Username))
                {
                    return assessmentBuilder.StudioServices.Login(loginViewModel.Username, loginViewModel.PasswordValue);
                }
                if (!string.IsNullOrEmpty(tokenFile))
                {
                    return assessmentBuilder.StudioServices.Login(tokenFile);
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the OS name first, then sets the current page to SelectDirectory. The online flag
        /// can only switch CompleteViewModel.Online on, never off, and navigate additionally
        /// publishes NavigateToSelectDirectory through Kernel's aggregator.
        /// </summary>
        internal void LogOn(bool online, bool navigate = false)
        {
            GetOsName();
            var viewModelLocator = Application.Current.FindResource("ViewModelLocator") as WizardViewModelLocator;
            viewModelLocator.MainWindowViewModel.CurrentPage = Windows.SelectDirectory;
            if (online)
            {
                viewModelLocator.CompleteViewModel.Online = true;
            }
            if (navigate)
            {
                Kernel.Instance.EventAggregator.PublishMessage(new NavigateToSelectDirectory());
            }
        }

        private void CanExecuteAboutCommand(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        private void CanExecuteForgot(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = true;
        }

        private void CanExecuteSignInCommand(object sender, CanExecuteRoutedEventArgs args)
        {
            // Enabled only with a non-empty username, no sign-in running and the privacy policy
            // accepted. The password is not observable here, so ExecuteSignInCommand checks it
            // instead.
            args.CanExecute = !string.IsNullOrEmpty(Username) && !Busy && AcceptPrivacyPolicy;
        }

        private void CanExecuteSignUp(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = true;
        }

        /// <summary>
        /// Callback for the Regex.Replace in IsValidEmail. Group 1 is the first '@' and group 2 is
        /// everything after it, which IdnMapping converts to ASCII; for example, bücher.example
        /// becomes xn--bcher-kva.example. If GetAscii throws ArgumentException, the domain is kept
        /// unchanged, InvalidEmail is set, and the final pattern decides.
        /// </summary>
        private string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            IdnMapping idn = new IdnMapping();

            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                InvalidEmail = true;
            }
            return match.Groups[1].Value + domainName;
        }

        private void ExecuteAboutCommand(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            EventAggregator.PublishMessage(new NavigateToAbout());
        }

        private void ExecuteForgotCommand(object sender, ExecutedRoutedEventArgs args)
        {
            // Builds the link by plain concatenation, so GetCurrentHostUrl must end with a slash
            // for the path to join correctly.
            Process.Start(assessmentBuilder.StudioServices.GetCurrentHostUrl() + "Account/ForgotPassword");
        }

        private void ExecuteSignUpCommand(object sender, ExecutedRoutedEventArgs args)
        {
            Process.Start(mobilizeregister);
        }

        /// <summary>
        /// Queries WMI for the operating system caption and keeps only the first result; if the
        /// query returns nothing, OsName keeps its previous value.
        /// </summary>
        private void GetOsName()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            foreach (ManagementObject os in searcher.Get())
            {
                OsName = os["Caption"].ToString();
                break;
            }
            execute = true;
        }

        public bool IsValidEmail(string strIn)
        {
            // Return true if strIn is in valid e-mail format.
            if (string.IsNullOrEmpty(strIn)) return false;
            try
            {
                // Use IdnMapping class to convert Unicode domain names.
                strIn = Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper);
            }
            catch
            {
                return false;
            }

            try
            {
                return Regex.IsMatch(strIn,
                    @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                    @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                    RegexOptions.IgnoreCase);
            }
            catch
            {
                return false;
            }
        }
    }
}
