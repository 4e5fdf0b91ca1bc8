/*
 * Checks user preference rows through UserPreferenceCollection and UserPreferenceFactory. It
 * covers adding, updating and removing by key, listing excluded folders, and how
 * CheckForPreference matches values.
 */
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
            // The changed value only reaches the database through UpdateUserPreference, which a
            // new read by key then shows.
            upc[0].UpdateUserPreference();
            upc = ByKey("SearchPath");
            Assert.Equal("/pictures", upc[0].UserPreferenceValue);

            // Removing the only row leaves the key with no rows at all.
            upc[0].RemoveUserPreference();
            Assert.Empty(ByKey("SearchPath"));
        }

        [Fact]
        public void ExcludedFoldersAreOnlyThatKey()
        {
            TestDatabase.AddPreference("ExcludedFolder", "/tmp");
            TestDatabase.AddPreference("SearchPath", "/photos");
            UserPreferenceCollection upc = new UserPreferenceCollection();
            // Only rows with the ExcludedFolder key come back; the SearchPath row is left out.
            upc.GetExcludedFolders();
            Assert.Single(upc);
            Assert.Equal("/tmp", upc[0].UserPreferenceValue);
        }

        [Fact]
        public void CheckForPreferenceMatchesTheWholeValueSoOnlyTheSameValueIsNotAddedTwice()
        {
            TestDatabase.AddPreference("ExcludedFolder", "/photos/old");
            UserPreferenceFactory factory = new UserPreferenceFactory();
            Assert.True(factory.CheckForPreference("ExcludedFolder", "/photos/old"));
            // The whole value must match, so "/photos", a prefix of the stored "/photos/old",
            // gives false, and so does an empty value.
            Assert.False(factory.CheckForPreference("ExcludedFolder", "/photos"));
            Assert.False(factory.CheckForPreference("ExcludedFolder", ""));

            TestDatabase.AddPreference("ExcludedFolder", "/photos");
            // Adding "/photos/old" a second time adds no row, which leaves two rows: "/photos/old"
            // and "/photos".
            TestDatabase.AddPreference("ExcludedFolder", "/photos/old");
            Assert.Equal(2, ByKey("ExcludedFolder").Count);
        }
    }
}
