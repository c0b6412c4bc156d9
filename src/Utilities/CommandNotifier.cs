/*
 * Keeps a list of Prism delegate commands, and on NotifyChanged tells each one to raise
 * CanExecuteChanged, so controls bound to those commands ask again whether they are enabled.
 * Commands are registered through SubscribeCommand and stay in the list; NotifyChanged is meant to
 * be called whenever state read by any CanExecute check changes.
 */
namespace Zenletia.AssessmentWizard.Utilities
{
    using Zenletia.AssessmentWizard.Utilities.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the CommandNotifier class which allows permorm an action when
    /// the DelegateCommand instances change its state.
    /// </summary>
    public class CommandNotifier : ICommandNotifier
    {
        /// <summary>
        /// Initializes a new instance of the CommandNotifier class.
        /// </summary>
        public CommandNotifier()
        {
            this.CommandContainer = new List<DelegateCommand>();
        }

        /// <summary>
        /// Gets or sets the collection of commands.
        /// </summary>
        public List<DelegateCommand> CommandContainer { get; set; }

        /// <summary>
        /// Notify all the commands that its state changed.
        /// </summary>
        public void NotifyChanged()
        {
            // Commands are notified in the order they were subscribed, and a command subscribed
            // twice is notified twice.
            this.CommandContainer.ForEach(x => x.RaiseCanExecuteChanged());    
        }

        /// <summary>
        /// Subscribes a command to the notifier.
        /// </summary>
        /// <param name="command">The command to add</param>
        public void SubscribeCommand(DelegateCommand command)
        {
            // Null commands are ignored; duplicates are not checked.
            if (command != null)
            {
                this.CommandContainer.Add(command);
            }
        }
    }
}
