/*
 * Declares writing a notifier issue to a file, plus generic saving and loading by file name.
 * Saving takes a List of T while loading returns a single T, so reading back a saved list needs a
 * list type as T.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Mobilize.Common.Notifier;

namespace Zenletia.AssessmentWizard.Utilities.Interfaces
{
    public interface IExecutionIssueLogger
    {
        void Log(Mobilize.Common.Notifier.Issue issue, string filePath);

        void SerializeObject<T>(List<T> serializableObject, string fileName);

        T DeSerializeObject<T>(string fileName);
    }
}
