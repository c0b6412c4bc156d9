namespace Zenletia.AssessmentWizard.Utilities.Interfaces
{
    using Mobilize.Common.Notifier;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Serializes the xml file
    /// </summary>
    [XmlRoot("ArrayOfIssue")]
    public class SerializerManagment
    {
        /// <summary>
        /// Initializes a new instance of the SerializerManagment class.
        /// </summary>
        public SerializerManagment()
        {
        }

        /// <summary>
        /// Gets or sets the list of issues
        /// </summary>
        [XmlArray("Issues"), XmlArrayItem("Issues")]
        public List<Issue> Issues { get; set; }
    }
}
