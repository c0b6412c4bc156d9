/*
 * Stand-in for the MVVM framework's view-model bases (TimePunch.Metro.Wpf.ViewModel). Property
 * values are kept by name and raise PropertyChanged when they change. Commands registered here are
 * routed commands whose handlers run when the command is raised inside any Page or Window, with
 * that Page or Window as sender. A property added with AddPropertyChangedNotification makes WPF
 * query the commands' enabled state again whenever it changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TimePunch.Metro.Wpf.Controller;
using TimePunch.Metro.Wpf.EventAggregation;

namespace TimePunch.Metro.Wpf.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly HashSet<string> notifications = new HashSet<string>();
        private readonly IEventAggregator eventAggregator;

        protected ViewModelBase() : this(null)
        {
        }

        /// <param name="eventAggregator">The aggregator messages go to; null means the kernel's.</param>
        protected ViewModelBase(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IEventAggregator EventAggregator
        {
            get { return eventAggregator ?? Kernel.Instance.EventAggregator; }
        }

        public string Error
        {
            get { return GetPropertyValue(() => Error) ?? string.Empty; }
            set { SetPropertyValue(() => Error, value); }
        }

        public virtual void Initialize()
        {
        }

        public virtual void InitializePage(object extraData)
        {
        }

        protected T GetPropertyValue<T>(Expression<Func<T>> property)
        {
            object value;
            lock (values)
            {
                return values.TryGetValue(NameOf(property), out value) ? (T)value : default(T);
            }
        }

        protected void SetPropertyValue<T>(Expression<Func<T>> property, T value)
        {
            string name = NameOf(property);
            lock (values)
            {
                object old;
                if (values.TryGetValue(name, out old) && Equals(old, value))
                {
                    return;
                }
                values[name] = value;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            NotifyCommands(name);
        }

        /// <param name="refreshCommands">True asks WPF to query every command again after the handler ran.</param>
        protected ICommand RegisterCommand(Action<object, ExecutedRoutedEventArgs> executed, Action<object, CanExecuteRoutedEventArgs> canExecute, bool refreshCommands = false)
        {
            var command = new RoutedCommand(GetType().Name + "." + executed.Method.Name, GetType());
            ExecutedRoutedEventHandler onExecuted = (sender, e) =>
            {
                executed(sender, e);
                if (refreshCommands)
                {
                    RequeryCommands();
                }
            };
            CanExecuteRoutedEventHandler onCanExecute = (sender, e) => canExecute(sender, e);
            CommandManager.RegisterClassCommandBinding(typeof(Page), new CommandBinding(command, onExecuted, onCanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(command, onExecuted, onCanExecute));
            return command;
        }

        protected void AddPropertyChangedNotification<T>(Expression<Func<T>> property, ICommand command = null)
        {
            AddPropertyChangedNotification(NameOf(property), command);
        }

        /// <param name="command">
        /// The command whose enabled state depends on the property. Every command, routed or a
        /// DelegateCommand, listens to WPF's requery, so all of them are asked again.
        /// </param>
        protected void AddPropertyChangedNotification(string propertyName, ICommand command = null)
        {
            lock (notifications)
            {
                notifications.Add(propertyName);
            }
        }

        private void NotifyCommands(string propertyName)
        {
            lock (notifications)
            {
                if (!notifications.Contains(propertyName))
                {
                    return;
                }
            }
            RequeryCommands();
        }

        private static void RequeryCommands()
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
        }

        private static string NameOf<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }

    public abstract class MainWindowViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Handles a built-in application command, such as ApplicationCommands.Close, raised
        /// anywhere in a window.
        /// </summary>
        protected void RegisterApplicationCommand(RoutedCommand command, Action<object, ExecutedRoutedEventArgs> executed, Action<object, CanExecuteRoutedEventArgs> canExecute)
        {
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(command, (s, e) => executed(s, e), (s, e) => canExecute(s, e)));
        }

        public virtual void CanExecuteCloseCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
