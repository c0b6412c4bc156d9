/*
 * Stand-in for the shared notifier library (Mobilize.Common.Notifier): the application log, its
 * configuration, and the progress and state events that the scanners publish. Log lines written
 * before Setup names the output file are kept and written to it then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Practices.Prism.Events;
using Mobilize.Common.Notifier.DTOs;

namespace Mobilize.Common.Notifier
{
    public enum MessageTypes
    {
        Information,
        Info,
        INFO,
        Warning,
        WARNING,
        Error,
        ERROR
    }

    public enum ExceptionSeverity
    {
    }

    public class Issue
    {
    }

    public class NotifierMessageService
    {
        private readonly List<string> pending = new List<string>();

        public static NotifierMessageService InstanceNotifier { get; } = new NotifierMessageService();

        public string AppName { get; set; }

        public string OutputFile { get; set; }

        public IEventAggregator EventAggregator { get; } = new EventAggregator();

        public void Setup(LogConfigurationDto configuration)
        {
            lock (pending)
            {
                AppName = configuration.AppName;
                OutputFile = configuration.OutputFile;
                Directory.CreateDirectory(Path.GetDirectoryName(OutputFile));
                Log($"{configuration.AppName} {configuration.AppVersion}", MessageTypes.Info);
            }
        }

        public void Log(string message, MessageTypes type)
        {
            lock (pending)
            {
                pending.Add($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{type.ToString().ToUpperInvariant()}] {message}");
                if (OutputFile != null)
                {
                    File.AppendAllLines(OutputFile, pending);
                    pending.Clear();
                }
            }
        }
    }
}

namespace Mobilize.Common.Notifier.DTOs
{
    public class LogConfigurationDto
    {
        public string OutputFile { get; set; }

        public string AppName { get; set; }

        public string AppVersion { get; set; }
    }
}

namespace Mobilize.Common.Notifier.EventMessages
{
    public enum ProgressState
    {
        Idle,
        Completed,
        Error
    }

    /// <summary>
    /// Percentage of an analysis done, from 0 to 100.
    /// </summary>
    public class PercentageProgressMessage : CompositePresentationEvent<int>
    {
    }

    public class ExecutionStateMessage : CompositePresentationEvent<ProgressState>
    {
        /// <summary>
        /// Logs the new state with the given type, then publishes it.
        /// </summary>
        public void Publish(ProgressState state, MessageTypes type)
        {
            NotifierMessageService.InstanceNotifier.Log("Execution state: " + state, type);
            Publish(state);
        }
    }
}
