/*
 * Runs IndexEngine and CompareEngine end to end over real bitmaps in a new temporary folder, with
 * SearchPath and FileType preferences pointing at it. Each run starts an engine and waits up to a
 * minute for its Stopped event. It then reads back through the collections what was indexed,
 * ignored or paired. The pictures are flat colour fills, so equal fills give identical pictures
 * and one changed pixel gives a near copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using FENLEVIA.BusinessObjects;
using FENLEVIA.Engines;
using Xunit;

namespace PhotoDeduplicator.Tests
{
    [Collection("Database")]
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own GUID-named folder,
        /// which Dispose deletes with its contents.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public EngineTests()
        {
            TestDatabase.Create();
            Directory.CreateDirectory(Path.Combine(_folder, "sub"));
            TestDatabase.AddPreference("SearchPath", _folder);
            // The patterns are split by semicolons; *.bmp covers every picture Picture writes.
            TestDatabase.AddPreference("FileType", "*.bmp;*.jpg");
        }

        public void Dispose() { Directory.Delete(_folder, true); }

        string Picture(string name, int width, int height, Color fill, int offDiagonalX = -1)
        {
            string path = Path.Combine(_folder, name);
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(fill);
                // offDiagonalX must be below the width, and the height must be over 10; the
                // default of -1 leaves a flat fill.
                if (offDiagonalX >= 0)
                    bitmap.SetPixel(offDiagonalX, 10, Color.White);
                bitmap.Save(path, ImageFormat.Bmp);
            }
            return path;
        }

        // Subscribed as MainWindow subscribes.
        static void Crawl(IndexEngine engine)
        {
            // Every progress event gets a handler that does nothing, so the crawl runs with all of
            // them subscribed; the second test runs with none.
            engine.DirectoryName += name => { };
            engine.FileCount += count => { };
            engine.NewFileCount += count => { };
            engine.FolderCount += count => { };
            engine.CurrentFolderCount += count => { };
            engine.CurrentPicture += path => { };
            CrawlToStop(engine);
        }

        static void CrawlToStop(IndexEngine engine)
        {
            ManualResetEvent stopped = new ManualResetEvent(false);
            // The handler is attached before CrawlStart so that a quick crawl can't raise Stopped
            // before anyone listens; WaitOne gives false after 60 seconds and fails the test.
            engine.Stopped += () => stopped.Set();
            engine.CrawlStart();
            Assert.True(stopped.WaitOne(60000));
        }

        // Runs the comparison to its end, adding each Global.DuplicateFound to found.
        static void CompareToStop(CompareEngine engine, List<string> found)
        {
            FENLEVIA.Global.Global.DuplicateFoundHandler global = (binFileId, duplicateId) => found.Add("global " + binFileId + ";" + duplicateId);
            // Global.DuplicateFound is static, so the handler is removed in finally; if it stayed,
            // later tests would add to this list.
            FENLEVIA.Global.Global.DuplicateFound += global;
            try
            {
                ManualResetEvent stopped = new ManualResetEvent(false);
                engine.Stopped += () => stopped.Set();
                engine.CanStart = true;
                engine.CompareStart();
                Assert.True(stopped.WaitOne(60000));
            }
            finally
            {
                FENLEVIA.Global.Global.DuplicateFound -= global;
            }
        }

        static Dictionary<string, BinFile> Indexed()
        {
            BinFileCollection files = new BinFileCollection();
            files.GetAllBinFiles();
            Dictionary<string, BinFile> byName = new Dictionary<string, BinFile>();
            // Files are keyed by name alone, so two indexed files with the same name in different
            // folders would make Add throw.
            foreach (BinFile file in files)
                byName.Add(Path.GetFileName(file.PhysicalName), file);
            return byName;
        }

        [Fact]
        public void IndexRecordsPicturesWithThumbnailsAndReactivatesOnlyThoseFoundAgain()
        {
            Picture("a.bmp", 100, 80, Color.FromArgb(200, 10, 20));
            Picture("a2.bmp", 100, 80, Color.FromArgb(200, 10, 20));
            string different = Picture("c.bmp", 100, 80, Color.FromArgb(10, 20, 200));
            Picture("small.bmp", 40, 40, Color.Red);
            Picture(Path.Combine("sub", "d.bmp"), 100, 80, Color.Green);
            Picture("tall.bmp", 160, 200, Color.Blue);

            Crawl(new IndexEngine());
            Dictionary<string, BinFile> files = Indexed();
            // small.bmp, at 40 by 40, is left out, while sub/d.bmp is found, so the crawl goes
            // into subfolders.
            Assert.Equal(new[] { "a.bmp", "a2.bmp", "c.bmp", "d.bmp", "tall.bmp" }, new SortedSet<string>(files.Keys));
            BinFile c = files["c.bmp"];
            // c.bmp was filled with red 10, green 20 and blue 200; the array order R, B, G gives
            // 10, 200, 20.
            Assert.Equal(new[] { 100, 80, 10, 200, 20 }, new[] { c.Width, c.Height, c.R, c.B, c.G });
            // tall.bmp is 160 by 200, and its 120 by 150 thumbnail keeps that shape at three
            // quarters of the size.
            using (Bitmap thumbnail = new Bitmap(files["tall.bmp"].FriendlyName))
                Assert.Equal(new[] { 120, 150 }, new[] { thumbnail.Width, thumbnail.Height });
            foreach (BinFile file in files.Values)
            {
                Assert.True(File.Exists(file.FriendlyName));
                // FriendlyName holds the thumbnail's path under the Personal folder in
                // MPData/Thumbnails.
                Assert.StartsWith(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MPData", "Thumbnails"), file.FriendlyName);
            }

            // After c.bmp is deleted, a second crawl keeps its row but marks it Ignore, while the
            // files still on disk stay active.
            File.Delete(different);
            Crawl(new IndexEngine());
            files = Indexed();
            Assert.Equal(5, files.Count);
            Assert.True(files["c.bmp"].Ignore);
            Assert.False(files["a.bmp"].Ignore || files["a2.bmp"].Ignore || files["d.bmp"].Ignore);
        }

        [Fact]
        public void WithOnlyStoppedSubscribedAndNoFileTypeBitmapsAreIndexedAndDuplicatesReported()
        {
            // With FileType removed, .bmp files are still indexed, including the one in the
            // subfolder.
            TestDatabase.Execute("DELETE FROM UserPreference WHERE UserPreferenceKey = 'FileType'");
            Picture("a.bmp", 100, 80, Color.FromArgb(200, 10, 20));
            Picture(Path.Combine("sub", "a2.bmp"), 100, 80, Color.FromArgb(200, 10, 20));

            CrawlToStop(new IndexEngine());
            Assert.Equal(new[] { "a.bmp", "a2.bmp" }, new SortedSet<string>(Indexed().Keys));

            List<string> found = new List<string>();
            CompareToStop(new CompareEngine(), found);
            // Only the Global event is listened to here, and it reports the single pair once, as
            // 1;2.
            Assert.Equal(new[] { "global 1;2" }, found);
        }

        [Fact]
        public void MinimumWidthBoundsTheWidthAndHeightWidthTheHeight()
        {
            TestDatabase.AddPreference("MinimumWidth", "100");
            TestDatabase.AddPreference("HeightWidth", "70");
            // MinimumWidth 100 drops narrow.bmp (width 90) and HeightWidth 70 drops shorter.bmp
            // (height 60), so only short.bmp, at 120 by 80, is kept.
            Picture("narrow.bmp", 90, 120, Color.Red);
            Picture("short.bmp", 120, 80, Color.Red);
            Picture("shorter.bmp", 120, 60, Color.Red);

            Crawl(new IndexEngine());
            Assert.Equal(new[] { "short.bmp" }, new SortedSet<string>(Indexed().Keys));
        }

        [Fact]
        public void CompareRecordsOnlyTheIdenticalPairAndClosesItsSession()
        {
            Picture("a.bmp", 100, 80, Color.FromArgb(200, 10, 20));
            Picture("a2.bmp", 100, 80, Color.FromArgb(200, 10, 20));
            Picture("e.bmp", 100, 80, Color.Gray);
            // e2 differs from e by one white pixel at (90, 10), so it is indexed but never paired.
            Picture("e2.bmp", 100, 80, Color.Gray, offDiagonalX: 90);
            Crawl(new IndexEngine());
            Dictionary<string, BinFile> files = Indexed();

            List<string> found = new List<string>();
            CompareEngine engine = new CompareEngine();
            engine.DuplicateFound += (binFileId, duplicateId) => found.Add("engine " + binFileId + ";" + duplicateId);
            CompareToStop(engine, found);

            // Ids follow crawl order, so the expected pair is put as the lower id, then the higher
            // one.
            int first = Math.Min(files["a.bmp"].BinFileId, files["a2.bmp"].BinFileId);
            int second = Math.Max(files["a.bmp"].BinFileId, files["a2.bmp"].BinFileId);
            BinFileDuplicateCollection duplicates = new BinFileDuplicateCollection();
            duplicates.GetAllBinFileDuplicates();
            Assert.Single(duplicates);
            Assert.Equal(new[] { first, second, 4 }, new[] { duplicates[0].BinFileId, duplicates[0].DuplicateId, duplicates[0].BinActionId });
            // For the same pair, the engine's own event fires before the Global one.
            Assert.Equal(new[] { "engine " + first + ";" + second, "global " + first + ";" + second }, found);

            BinFile duplicate = new BinFile();
            duplicate.GetBinFile(second);
            // The higher id of the pair is marked Ignore, and the null current session shows the
            // compare closed its session.
            Assert.True(duplicate.Ignore);
            Assert.Null(new BotSessionCollection().GetCurrentBotSession());
        }
    }
}
