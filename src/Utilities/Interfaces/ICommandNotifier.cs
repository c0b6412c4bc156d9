/*
 * Declares a registry of Prism DelegateCommands, so that one NotifyChanged call reaches every
 * command that has subscribed.
 */
using System.Collections.Generic;

using Microsoft.Practices.Prism.Commands;

namespace Zenletia.AssessmentWizard.Utilities.Interfaces
{
    public interface ICommandNotifier
    {        
        /// <summary>
        /// List to hold references of all the Commands.
        /// </summary>
        List<DelegateCommand> CommandContainer { get; set; }

        /// <summary>
        /// Method responsible to notify the change to all the Commands that are subscribed ,
        /// and are participating in Delegate Command.
        /// </summary>
        void NotifyChanged();
        
        /// <summary>
        /// Subscribe to the delegate command
        /// </summary>
        /// <param name="command">command to subscribe</param>
        void SubscribeCommand(DelegateCommand command);
    }
}
