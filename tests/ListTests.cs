/*
 * Fills the lookup tables straight through SQL, then checks that each collection's GetAll method
 * reads its rows back in insertion order with their columns mapped to properties.
 */
using System;
using FENLEVIA.BusinessObjects;
using Xunit;

namespace PhotoDeduplicator.Tests
{
    [Collection("Database")]
    public class ListTests
    {
        public ListTests() { TestDatabase.Create(); }

        [Fact]
        public void EveryListReturnsTheRowsPutIn()
        {
            // No BinFile row is added, so BinFileId 3 points at no file, and the lists read it
            // back as stored.
            TestDatabase.Execute(
                "INSERT INTO BinAction (BinActionName) VALUES ('Delete'), ('Keep');" +
                "INSERT INTO BinLevel (LevelName) VALUES ('Primary');" +
                "INSERT INTO BinFolder (BinFolderName, BinFolderDescription) VALUES ('Holiday', 'Summer');" +
                "INSERT INTO BinFileComment (BinFileId, BinFileComment, DateAdded, CommentMadeBy) VALUES (3, 'Sharp', '2026-01-02 03:04:05', 'Ann');" +
                "INSERT INTO BinFolderBinFileMap (BinFolderId, BinFileId, FriendlyName, DateAdded, IsActive) VALUES (1, 3, 'beach', '2026-01-02 03:04:05', -1);");

            BinActionCollection actions = new BinActionCollection();
            actions.GetAllBinActions();
            Assert.Equal(2, actions.Count);
            // Index 1 is Keep, the second row inserted.
            Assert.Equal("Keep", actions[1].BinActionName);

            BinLevelCollection levels = new BinLevelCollection();
            levels.GetAllBinLevels();
            Assert.Equal("Primary", levels[0].LevelName);

            BinFolderCollection folders = new BinFolderCollection();
            folders.GetAllBinFolders();
            Assert.Equal("Summer", folders[0].BinFolderDescription);

            BinFileCommentCollection comments = new BinFileCommentCollection();
            comments.GetAllBinFileComments();
            // The stored date text reads back as a DateTime with the same parts.
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), comments[0].DateAdded);
            // The BinFileComment column comes back through the Comment property.
            Assert.Equal("Sharp", comments[0].Comment);
            Assert.Equal("Ann", comments[0].CommentMadeBy);

            BinFolderBinFileMapCollection maps = new BinFolderBinFileMapCollection();
            maps.GetAllBinFolderBinFileMaps();
            Assert.Equal(3, maps[0].BinFileId);
            // IsActive was stored as -1, the Jet value for Yes, and reads back as true.
            Assert.True(maps[0].IsActive);
        }
    }
}
