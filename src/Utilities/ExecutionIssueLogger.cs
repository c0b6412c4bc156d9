/*
 * Keeps a running XML file of execution issues. Log wraps one Issue in a list, and SerializeObject
 * merges it with whatever the file already holds, then writes the whole list back. Reading goes
 * through DeSerializeObject, which loads the file into an XmlDocument and deserializes its markup
 * with XmlSerializer. Each call rewrites the full file, so its cost grows with the number of
 * issues already logged.
 */
using Zenletia.AssessmentWizard.Utilities.Interfaces;
using Mobilize.Common.Notifier;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Zenletia.AssessmentWizard.Utilities
{
    public class ExecutionIssueLogger : IExecutionIssueLogger
    {
        public T DeSerializeObject<T>(string fileName)
        {
            // If the file is empty return default
            if (string.IsNullOrEmpty(fileName)) return default(T);

            // hold the results 
            T result;

            // Create a new instance of the T type
            result = default(T);

            //Create a new xmldocument to load the file.
            XmlDocument document = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while loading; the XmlTextReader below is set up the same way.
            document.XmlResolver = null;

            // Load the file into the xmldocument.
            document.Load(fileName);

            // The loaded document is re-read from its OuterXml string, so the serializer sees the
            // same markup that was already parsed.
            using (StringReader reader = new StringReader(document.OuterXml))
            {
                // Construct a new serializer
                XmlSerializer serial = new XmlSerializer(typeof(T));
                // Load the file into an xml reader
                using (XmlReader xmlReader = new XmlTextReader(reader) { XmlResolver = null })
                {
                    // Set the passed file to the passed type
                    // using the serializer
                    result = (T)serial.Deserialize(xmlReader);

                    // Close the xmlreader
                    xmlReader.Close();
                }
                // Close the reader
                reader.Close();
            }

            // Return the results
            return result;
        }

        public void Log(Issue issue, string filePath)
        {
            SerializeObject(new List<Issue> { issue }, filePath);
        }

        public void SerializeObject<T>(List<T> serializableObject, string fileName)
        {
            // A null list writes nothing; an existing file is read before anything is written.
            if (serializableObject == null) return;
            if (File.Exists(fileName))
            {
                // Old entries are appended after the new ones and into the caller's own list. With
                // a file holding A and B and a new C, the saved order is C, A, B, and the passed
                // list now holds all three.
                serializableObject.AddRange(DeSerializeObject<List<T>>(fileName));
            }
            // Create a new xmldoc
            XmlDocument xmlDoc = new XmlDocument();

            // Instantiate a new XmlSerializer with the 
            // type of the passed object using its info.
            XmlSerializer serial = new XmlSerializer(serializableObject.GetType());

            // Create a new memory stream so we dont have
            // to write the file to disk
            using (MemoryStream memStm = new MemoryStream())
            {
                // Serialize the passed object into the memory stream
                serial.Serialize(memStm, serializableObject);

                // Set the memory stream position to 0, so that we can 
                // load the entire thing to avoid any errors.
                memStm.Position = 0;

                // load the memory stream into the xml document.
                xmlDoc.Load(memStm);

                // Save the file
                xmlDoc.Save(fileName);

                // Close the memorystream
                memStm.Close();
            }
        }
    }
}
