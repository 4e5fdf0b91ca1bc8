/*
 * Checks BinFile and BinFileDuplicate against a database rebuilt by TestDatabase.Create before
 * every test. It covers adding and reading files, ignoring and deleting them, storing duplicate
 * pairs, and picking the files to compare. The hard-coded ids rely on rows numbering from 1 in the
 * order they are added.
 */
using System;
using FENLEVIA.BusinessObjects;
using Xunit;

namespace PhotoDeduplicator.Tests
{
    /// <summary>
    /// xUnit runs tests of one collection one at a time, so classes that share the database don't
    /// run at once.
    /// </summary>
    [Collection("Database")]
    public class BinFileTests
    {
        public BinFileTests() { TestDatabase.Create(); }

        static BinFile AddFile(string name)
        {
            BinFile file = new BinFile();
            file.PhysicalName = name;
            // The friendly name is the physical name with .jpg appended, so "/photos/a.jpg"
            // becomes "/photos/a.jpg.jpg".
            file.FriendlyName = name + ".jpg";
            file.Width = 100;
            file.Height = 80;
            // R, B and G get 1, 2 and 3, matching the R, B, G order of the array asserted below.
            file.R = 1;
            file.B = 2;
            file.G = 3;
            file.AddBinFile();
            return file;
        }

        static BinFile Read(int binFileId)
        {
            BinFile file = new BinFile();
            file.GetBinFile(binFileId);
            return file;
        }

        static BinFileDuplicate AddDuplicate(int binFileId, int duplicateId, int binActionId)
        {
            BinFileDuplicate dup = new BinFileDuplicate();
            dup.BinFileId = binFileId;
            dup.DuplicateId = duplicateId;
            dup.LevelId = 2;
            dup.SessionId = 0;
            dup.BinActionId = binActionId;
            dup.BinActionDate = DateTime.Now;
            dup.AddBinFileDuplicate();
            return dup;
        }

        [Fact]
        public void AddedFileIsFoundAndReadBack()
        {
            BinFile added = AddFile("/photos/a.jpg");
            Assert.True(added.DoesFileExist());
            // A name that was never added is not found, so the answer depends on PhysicalName.
            Assert.False(new BinFile { PhysicalName = "/photos/b.jpg" }.DoesFileExist());

            BinFile file = Read(1);
            Assert.Equal("/photos/a.jpg", file.PhysicalName);
            Assert.Equal("/photos/a.jpg.jpg", file.FriendlyName);
            Assert.True(file.DoesExist);
            Assert.False(file.Ignore);
            // AddFile never sets LevelId or LastSessionId, so 1 and 0 are what an added row is
            // given.
            Assert.Equal(new[] { 100, 80, 1, 2, 3, 1, 0 }, new[] { file.Width, file.Height, file.R, file.B, file.G, file.LevelId, file.LastSessionId });
            Assert.Equal(DateTime.Today, file.DateLastChecked.Date);
        }

        [Fact]
        public void IgnoreAndDeleteBothLeaveTheRowIgnored()
        {
            AddFile("/photos/a.jpg");
            AddFile("/photos/b.jpg");
            Read(1).IgnoreBinFile();
            // Read(2) still finds the row after DeleteBinFile, so deleting only marks the file
            // ignored, just as IgnoreBinFile does.
            Read(2).DeleteBinFile();
            Assert.True(Read(1).Ignore);
            Assert.True(Read(2).Ignore);
        }

        [Fact]
        public void DuplicatesAreStoredOnceListedByActionCountedAndDeleted()
        {
            AddDuplicate(1, 2, 4);
            // After the repeated pair and the action 2 pair, the listing holds one row: file 1
            // with duplicate 2.
            AddDuplicate(1, 2, 4);
            AddDuplicate(1, 3, 2);
            BinFileDuplicateCollection coll = new BinFileDuplicateCollection();
            coll.GetAllBinFileDuplicates();
            Assert.Single(coll);
            Assert.Equal(2, coll[0].DuplicateId);
            Assert.Equal(0, coll.GetDuplicateDeleteCount());

            BinFileDuplicate dup = new BinFileDuplicate();
            dup.GetBinFileDuplicate(1, 2);
            // Changing the action to 1 and calling SetActionLevel makes the pair count as a
            // delete, so the count goes from 0 to 1.
            dup.BinActionId = 1;
            dup.SetActionLevel();
            Assert.Equal(1, coll.GetDuplicateDeleteCount());

            coll.DeleteBinFileDuplicate(dup.MapId);
            Assert.Empty(coll);
            Assert.Equal(0, coll.GetDuplicateDeleteCount());
        }

        [Fact]
        public void PrimaryFilesLeaveOutIgnoredFilesAndStoredDuplicates()
        {
            AddFile("/photos/a.jpg");
            AddFile("/photos/b.jpg");
            AddFile("/photos/c.jpg");
            AddFile("/photos/d.jpg");
            Read(2).IgnoreBinFile();
            AddDuplicate(1, 3, 4);
            BinFileCollection primary = new BinFileCollection();
            primary.GetPrimaryBinFilesForComparison(0);
            // File 2 is ignored and file 3 is stored as a duplicate of 1, so with argument 0 only
            // files 1 and 4 are left, in id order.
            Assert.Equal(new[] { 1, 4 }, new[] { primary[0].BinFileId, primary[1].BinFileId });
            Assert.Equal(2, primary.Count);
            // The same collection is reused, and with argument 1 it ends with a single file.
            primary.GetPrimaryBinFilesForComparison(1);
            Assert.Single(primary);
        }
    }
}
