/*
 * Checks that SettingHelper reads the studio environment from studio.xml in the AssessmentWizard
 * folder of roaming application data. One file is taken through four states in turn: absent,
 * valid, with the wrong root, and malformed.
 */
using System.IO;
using System.Xml;
using Xunit;
using Zenletia.AssessmentWizard.Core;

namespace Zenletia.AssessmentWizard.Tests
{
    [Collection("Application data")]
    public class SettingHelperTests
    {
        private static string StudioFile
        {
            get { return Path.Combine(TestFolders.ApplicationData, "AssessmentWizard", "studio.xml"); }
        }

        [Fact]
        public void TheStudioEnvironmentComesFromStudioXml()
        {
            // The file is removed first so that one left from an earlier run cannot make the first
            // checks pass.
            File.Delete(StudioFile);
            Assert.False(SettingHelper.HasStudioInfo());
            Assert.Null(SettingHelper.StudioEnv());

            TestFolders.WriteFile(Path.GetDirectoryName(StudioFile), "studio.xml", "<StudioInfo Env=\"qa\" />");
            Assert.True(SettingHelper.HasStudioInfo());
            Assert.Equal("qa", SettingHelper.StudioEnv());

            TestFolders.WriteFile(Path.GetDirectoryName(StudioFile), "studio.xml", "<Other Env=\"qa\" />");
            // An Env attribute on any root other than StudioInfo is not read.
            Assert.Null(SettingHelper.StudioEnv());

            TestFolders.WriteFile(Path.GetDirectoryName(StudioFile), "studio.xml", "<StudioInfo");
            Assert.Throws<XmlException>(() => SettingHelper.StudioEnv());
            File.Delete(StudioFile);
        }
    }
}
