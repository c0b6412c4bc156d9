/*
 * Checks the XML list file kept by ExecutionIssueLogger: Log adds to it, SerializeObject merges
 * into what is already there, and DeSerializeObject reads it back.
 */
using System.Collections.Generic;
using System.IO;
using Mobilize.Common.Notifier;
using Xunit;
using Zenletia.AssessmentWizard.Utilities;

namespace Zenletia.AssessmentWizard.Tests
{
    public class ExecutionIssueLoggerTests
    {
        private readonly ExecutionIssueLogger logger = new ExecutionIssueLogger();

        [Fact]
        public void LogKeepsEveryIssueInTheFile()
        {
            string file = Path.Combine(TestFolders.Create(), "issues.xml");

            logger.Log(new Issue(), file);
            logger.Log(new Issue(), file);

            // Two calls on one file leave two issues, so Log appends rather than replaces.
            Assert.Equal(2, logger.DeSerializeObject<List<Issue>>(file).Count);
        }

        [Fact]
        public void NewEntriesGoBeforeTheOnesAlreadyInTheFile()
        {
            string file = Path.Combine(TestFolders.Create(), "issues.xml");
            logger.SerializeObject(new List<string> { "A", "B" }, file);
            var added = new List<string> { "C" };

            logger.SerializeObject(added, file);

            Assert.Equal(new[] { "C", "A", "B" }, logger.DeSerializeObject<List<string>>(file));
            // The list passed in is itself changed to hold the merged result, with the new entries
            // first.
            Assert.Equal(new[] { "C", "A", "B" }, added);
        }

        [Fact]
        public void NothingIsWrittenForANullListOrReadForAnEmptyName()
        {
            string file = Path.Combine(TestFolders.Create(), "issues.xml");

            logger.SerializeObject<string>(null, file);

            Assert.False(File.Exists(file));
            // A null list creates no file, and an empty file name reads back as null.
            Assert.Null(logger.DeSerializeObject<List<string>>(string.Empty));
        }
    }
}
