/*
 * Stand-in for the MVVM framework's kernel and navigation controller (TimePunch.Metro.Wpf.Controller
 * and .Events). The kernel holds the application's controller and message aggregator. A controller
 * subscribes itself to that aggregator on Init, shows pages in the first Frame of the main window,
 * and closes the application on CloseApplicationCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TimePunch.Metro.Wpf.EventAggregation;
using TimePunch.Metro.Wpf.Events;

namespace TimePunch.Metro.Wpf.Events
{
    public class CloseApplicationCommand
    {
        /// <param name="confirm">True asks the user before the application closes.</param>
        public CloseApplicationCommand(bool confirm)
        {
            Confirm = confirm;
        }

        public bool Confirm { get; private set; }
    }
}

namespace TimePunch.Metro.Wpf.Controller
{
    public interface INavigationController
    {
        void Init();
    }

    public abstract class Kernel
    {
        public static Kernel Instance { get; set; }

        public abstract INavigationController Controller { get; }

        public abstract IEventAggregator EventAggregator { get; }
    }

    public abstract class BaseController : INavigationController, IHandleMessage<CloseApplicationCommand>
    {
        public virtual void Init()
        {
            Kernel.Instance.EventAggregator.Subscribe(this);
        }

        public void Handle(CloseApplicationCommand message)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!message.Confirm || MessageBox.Show("Close the application?", Application.Current.MainWindow?.Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Application.Current.Shutdown();
                }
            }));
        }

        /// <summary>
        /// Shows the page at the given application-relative path. Messages arrive from worker
        /// threads and before the main window exists, so the page is shown on the UI thread, and
        /// once the main window has been activated if it has no frame yet.
        /// </summary>
        protected void NavigateToPage(string pagePath)
        {
            var uri = new Uri("pack://application:,,,/" + pagePath.TrimStart('/'), UriKind.Absolute);
            Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowPage(uri)));
        }

        private static void ShowPage(Uri uri)
        {
            var frame = FindFrame(Application.Current.MainWindow);
            if (frame != null)
            {
                frame.Navigate(uri);
                return;
            }

            EventHandler retry = null;
            retry = (sender, e) =>
            {
                Application.Current.Activated -= retry;
                ShowPage(uri);
            };
            Application.Current.Activated += retry;
        }

        private static NavigationService FindFrame(DependencyObject element)
        {
            if (element is NavigationWindow window)
            {
                return window.NavigationService;
            }
            if (element is Frame frame)
            {
                return frame.NavigationService;
            }
            if (element == null)
            {
                return null;
            }
            foreach (var child in LogicalTreeHelper.GetChildren(element))
            {
                var found = child is DependencyObject dependencyObject ? FindFrame(dependencyObject) : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
