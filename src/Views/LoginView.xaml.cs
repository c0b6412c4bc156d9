/*
 * Code-behind for the sign-in page. It hands the password box and connect button to the
 * LoginViewModel in DataContext, so the view model reads the password from the control itself. The
 * view model is captured in the constructor if DataContext is already set, or otherwise on the
 * first password change.
 */
using Zenletia.AssessmentWizard.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenletia.AssessmentWizard.Views
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : Page
    {
        /// <summary>
        /// Stays null until a LoginViewModel is found in DataContext.
        /// </summary>
        LoginViewModel datacontext;
        public LoginView()
        {
            InitializeComponent();
            Login_Password.PasswordChanged += Password_PasswordChanged;
            if (this.DataContext != null && this.DataContext is LoginViewModel)
            {
                datacontext = this.DataContext as LoginViewModel;
                datacontext.Control = Login_Connect;
                datacontext.Password = Login_Password;
            }

        }

        /// <summary>
        /// Covers a DataContext assigned after construction; here only Password is handed over, not
        /// Control.
        /// </summary>
        void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (datacontext == null && this.DataContext is LoginViewModel)
            {
                datacontext = this.DataContext as LoginViewModel;
                datacontext.Password = Login_Password;
            }
        }

        /// <summary>
        /// Return is marked handled either way. The view model is captured first, as on a password
        /// change, in case DataContext was set after construction and nothing was typed yet.
        /// Sign-in is invoked directly with null arguments only when the terms box is checked and no
        /// sign-in is running, and other keys pass through.
        /// </summary>
        private void Password_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    e.Handled = true;
                    Password_PasswordChanged(sender, e);
                    if (AcceptedTerms.IsChecked == true && !datacontext.Busy)
                    {
                        datacontext.ExecuteSignInCommand(null, null);
                    }
                    break;
            }
        }
    }

}
