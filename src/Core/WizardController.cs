/*
 * Maps each wizard navigation message to the XAML page it shows, and closes the main window when
 * an exit message arrives. Each navigation handler only passes a view path, relative to the
 * application, to the base controller's NavigateToPage. Adding a page therefore takes three
 * things: a message type, an IHandleMessage entry in the class declaration, and a handler with the
 * page's path.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Zenletia.AssessmentWizard.Navigation.Events;
using Microsoft.Practices.Prism.Events;
using TimePunch.Metro.Wpf.Controller;
using TimePunch.Metro.Wpf.EventAggregation;
using Message = System.Windows.MessageBox;

namespace Zenletia.AssessmentWizard.Core
{
    public class WizardController : BaseController
        , IHandleMessage<NavigateToSelectDirectory>
        , IHandleMessage<NavigateToProgress>
        , IHandleMessage<NavigateToCompleted>
        , IHandleMessage<ExitApplication>
        , IHandleMessage<NavigateToAbout>
        , IHandleMessage<NavigateToLogin>
        , IHandleMessage<NavigateToAborted>
        , IHandleMessage<NavigateToNoRequirements>
        , IHandleMessage<NavigateToIdentifiedIssue>
        , IHandleMessage<NavigateToDependenciesCheck>
    {

        /// <summary>
        /// The compiler does not check these path strings, so a renamed or moved view file only
        /// shows up when its message is handled.
        /// </summary>
        public void Handle(NavigateToAborted message)
        {
            NavigateToPage("Views/AbortedView.xaml");
        }
        public void Handle(NavigateToAbout message)
        {
            NavigateToPage("Views/AboutView.xaml");
        }
        public void Handle(NavigateToCompleted message)
        {
            NavigateToPage("Views/CompleteView.xaml");
        }
        public void Handle(NavigateToLogin message)
        {
            NavigateToPage("Views/LoginView.xaml");
        }
        public void Handle(NavigateToDependenciesCheck message)
        {
            NavigateToPage("Views/DependenciesCheckView.xaml");
        }
        public void Handle(NavigateToIdentifiedIssue message)
        {
            NavigateToPage("Views/IdentifiedIssuesView.xaml");
        }
        public void Handle(NavigateToSelectDirectory message)
        {
            NavigateToPage("Views/NewAssessmentView.xaml");
        }
        public void Handle(NavigateToNoRequirements message)
        {
            NavigateToPage("Views/NoRequirements.xaml");
        }
        public void Handle(NavigateToProgress message)
        {
            NavigateToPage("Views/ProgressView.xaml");
        }
        public void Handle(ExitApplication message)
        {
            // The close is handed to a separate thread that waits on the UI dispatcher, so this
            // handler returns at once. The window closes when the UI thread reaches the queued
            // call at Normal priority.
            var newThread = new Thread(() =>
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Closing a window is a UI operation, so it has to run on the dispatcher's
                    // thread and not on the worker thread.
                    Application.Current.MainWindow.Close();
                }));
            });
            newThread.Start();
        }
    }
}
