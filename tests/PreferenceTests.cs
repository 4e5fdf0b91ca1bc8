using FENLEVIA.BusinessObjects;
using FENLEVIA.Data.Access;
using Xunit;

namespace PhotoDeduplicator.Tests
{
    [Collection("Database")]
    public class PreferenceTests
    {
        public PreferenceTests() { TestDatabase.Create(); }

        static UserPreferenceCollection ByKey(string key)
        {
            UserPreferenceCollection upc = new UserPreferenceCollection();
            upc.GetUserPreferenceByKey(key);
            return upc;
        }

        [Fact]
        public void PreferencesAreAddedUpdatedAndRemoved()
        {
            TestDatabase.AddPreference("SearchPath", "/photos");
            UserPreferenceCollection upc = ByKey("SearchPath");
            Assert.Single(upc);
            Assert.Equal("/photos", upc[0].UserPreferenceValue);

            upc[0].UserPreferenceValue = "/pictures";
            upc[0].UpdateUserPreference();
            upc = ByKey("SearchPath");
            Assert.Equal("/pictures", upc[0].UserPreferenceValue);

            upc[0].RemoveUserPreference();
            Assert.Empty(ByKey("SearchPath"));
        }

        [Fact]
        public void ExcludedFoldersAreOnlyThatKey()
        {
            TestDatabase.AddPreference("ExcludedFolder", "/tmp");
            TestDatabase.AddPreference("SearchPath", "/photos");
            UserPreferenceCollection upc = new UserPreferenceCollection();
            upc.GetExcludedFolders();
            Assert.Single(upc);
            Assert.Equal("/tmp", upc[0].UserPreferenceValue);
        }

        [Fact]
        public void CheckForPreferenceMatchesTheValueAsAPrefixSoAnExtensionIsNotAdded()
        {
            TestDatabase.AddPreference("FileType", "*.bmp;*.jpg");
            UserPreferenceFactory factory = new UserPreferenceFactory();
            Assert.True(factory.CheckForPreference("FileType", "*.bmp"));
            Assert.False(factory.CheckForPreference("FileType", "*.jpg"));

            TestDatabase.AddPreference("FileType", "*.bmp");
            Assert.Single(ByKey("FileType"));
        }
    }
}
