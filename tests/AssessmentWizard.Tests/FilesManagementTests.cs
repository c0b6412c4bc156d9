using System.IO;
using Xunit;
using Zenletia.AssessmentWizard.Utilities;

namespace Zenletia.AssessmentWizard.Tests
{
    public class FilesManagementTests
    {
        [Fact]
        public void HasWriteAccessToFolderIsFalseForAMissingFolder()
        {
            Assert.False(new FilesManagement().HasWriteAccessToFolder(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
        }
    }
}
