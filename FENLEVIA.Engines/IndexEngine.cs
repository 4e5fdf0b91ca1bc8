/*
 * Indexes image files into BinFile records on a background thread. CrawlStart marks every record
 * ignored, reads the patterns, search paths and minimum sizes from preferences, and starts
 * CrawlDisks. CrawlDisks covers each ready drive or each search path: first the root's own files,
 * then every folder GetDirectories collects below it. A file already recorded is reactivated
 * through ActivateFile. Any other file gets its size, corner color and a saved thumbnail, and is
 * stored with AddBinFile. Progress goes out through the events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Drawing;

namespace FENLEVIA.Engines
{
    using FENLEVIA.BusinessObjects;
  
    /// <summary>
    /// Every event is raised on the worker thread without a null check. Raises wrapped in their own
    /// try swallow the exception of a missing subscriber, while the others throw into the
    /// surrounding catch.
    /// </summary>
    public class IndexEngine
    {

        public delegate void CurrentFolderCountHandler(int currentFolderCount);
        /// <summary>
        /// Carries the 1-based position of the sub-folder about to be crawled within the current
        /// root's _subFolders.
        /// </summary>
        public event CurrentFolderCountHandler CurrentFolderCount;

        public delegate void CurrentPictureHandler(String path);
        /// <summary>
        /// Carries the path of the thumbnail just saved for a new file, not the image's own path.
        /// </summary>
        public event CurrentPictureHandler CurrentPicture;

        public delegate void DirectoryNameHandler(String directoryName);
        /// <summary>
        /// Status text: a root path, "Getting sub-folders of" followed by a path, a sub-folder
        /// path, or "Done" at the end.
        /// </summary>
        public event DirectoryNameHandler DirectoryName;

        public delegate void FileCountHandler(int fileCount);
        /// <summary>
        /// Running total of existing matched files across all roots of one crawl, raised once per
        /// file.
        /// </summary>
        public event FileCountHandler FileCount;

        public delegate void FolderCountHandler(int folderCount);
        /// <summary>
        /// Number of folders collected below the current root.
        /// </summary>
        public event FolderCountHandler FolderCount;

        public delegate void NewFileCountHandler(int fileCount);
        /// <summary>
        /// Running total of matched files for which DoesFileExist returned false.
        /// </summary>
        public event NewFileCountHandler NewFileCount;

        public delegate void StopHandler();
        /// <summary>
        /// Raised from the crawl's finally, after ActivateDuplicate and the "Done" status.
        /// </summary>
        public event StopHandler Stopped;

        #region fields
        /// <summary>
        /// Reused for each lookup. Every check reads it right after a GetUserPreferenceByKey call,
        /// so the checks depend on that call leaving only the entries for the key just asked for.
        /// </summary>
        UserPreferenceCollection _preference = new UserPreferenceCollection();

        /// <summary>
        /// Semicolon-separated list of wildcard patterns. CrawlStart replaces it with the FileType
        /// preference, or with this default when that is not set.
        /// </summary>
        string _pattern = "*.bmp;*.jpg";
        /// <summary>
        /// Filled by SynchroniseFiles from the IgnoreFileType preference, as semicolon-separated
        /// values.
        /// </summary>
        string _ignoreTypeList = "";


        /// <summary>
        /// Stop, Pause and Resume act on whatever thread this holds, and each CrawlStart replaces
        /// it.
        /// </summary>
        Thread _worker;

        /// <summary>
        /// Set once at construction, so every crawl by one instance stamps DateLastChecked with
        /// that same moment rather than the crawl's own time.
        /// </summary>
        readonly DateTime _dateTime = System.DateTime.Now;
        
        /// <summary>
        /// Images narrower or shorter than these are not inserted. CrawlStart can replace both
        /// values from the MinimumWidth and HeightWidth preferences.
        /// </summary>
        int _minimumWidth = 64;
        int _minimumHeight = 64;
        /// <summary>
        /// Thumbnail size of the file being handled. These fields are shared by all four crawl
        /// loops.
        /// </summary>
        double _width ;
        double _height;
        /// <summary>
        /// Longer sides up to 150 keep their size. Otherwise wide or square images become 200 wide
        /// and tall images become 150 tall.
        /// </summary>
        const double _imageHeight = 150;
        const double _imageWidth = 200;

        /// <summary>
        /// _subFolders is cleared at the start of each root and filled by GetDirectories before
        /// that root's level 2 loop. An empty _searchPaths makes CrawlDisks crawl the drives.
        /// </summary>
        List<String> _subFolders = new List<string>();
        List<String> _searchPaths = new List<string>();
        #endregion
       
        /// <summary>
        /// Ensures the thumbnail folder under the user's Personal folder exists and publishes its
        /// path in Global.Global.ThumbNailPath. CrawlDisks uses that path both to name thumbnails
        /// and to skip the folder.
        /// </summary>
        public IndexEngine()
        {
            
            // set the thumbnail folder if not set

            String _thumbnailPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MPData", "Thumbnails");
            if (!Directory.Exists(_thumbnailPath))
            {  
                try
                {
                    // CreateDirectory also creates a missing MPData parent.
                    Directory.CreateDirectory(_thumbnailPath);
                    Global.Global.ThumbNailPath = _thumbnailPath;
                }
                catch
                {
                    // The exception is rethrown, so construction fails when the folder cannot be
                    // created.
                    throw;
                }
            }
            else
            {
                Global.Global.ThumbNailPath = _thumbnailPath;
            }
        }

        /// <summary>
        /// Runs on _worker. The counters are local, so each crawl starts from 0, and the FileCount
        /// and NewFileCount totals keep rising across all roots. Every path through the method ends
        /// in the finally, which reports completion and then calls Stop on this same thread.
        /// </summary>
        private void CrawlDisks()
        {
          
            int _count = 0;
            int newFileCount = 0;

            // One search per pattern, so a file matching two patterns is visited twice.
            string[] _types = _pattern.Split(';');
            

            try
            {
               // An empty list, as when no SearchPath preference has a value, selects the drive
               // crawl.
               if (_searchPaths.Count == 0)
                {
                                   
                    // Each logical drive string is a root path, and it serves both as the
                    // DriveInfo name and as the level 1 search folder.
                    foreach (String d in Directory.GetLogicalDrives())
                    {
                        DriveInfo di = new DriveInfo(d);
                        // Other drive types, such as CD-ROM or RAM disks, are left out, and
                        // IsReady skips drives that are not ready, such as those with no media.
                        if (di.DriveType == DriveType.Fixed || di.DriveType == DriveType.Network || di.DriveType == DriveType.Removable)
                        {
                            if (di.IsReady)
                            {
                                #region level 1
                                try
                                {
                                    // Clearing here limits level 2 to this drive's folders.
                                    _subFolders.Clear();
                                    try { DirectoryName(d); } catch { }


                                    //first crawl the root directory level 1

                                    for (int ii = 0; ii < _types.Length; ii++)
                                    {
                                        // Searches only the root folder itself. Directories whose
                                        // names match are returned too, and the File.Exists check
                                        // below filters them out.
                                        string[] rootEntries = Directory.GetFileSystemEntries(d, _types[ii]);

                                        for (int index = 0; index < rootEntries.Length; index++)
                                        {
                                            // A fresh record for each entry, filled in before
                                            // DoesFileExist is called on it.
                                            BinFile oBinFile = new BinFile();
                                            oBinFile.DateLastChecked = _dateTime;
                                            oBinFile.DoesExist = true;
                                            oBinFile.PhysicalName = rootEntries[index];
                                            oBinFile.LevelId = 1;      // crawled level 1 search
                                            oBinFile.LastSessionId = -1; //session neutral


                                            try
                                            {
                                                if (File.Exists(rootEntries[index]))
                                                {
                                                    _count += 1;

                                                    try
                                                    {

                                                        // The count events are wrapped like the others, so a
                                                        // missing subscriber does not skip the file.
                                                        try { FileCount(_count); } catch { }
                                                        // Each counted file adds a 10 ms pause, so 1,000
                                                        // files add at least 10 seconds to the crawl.
                                                        Thread.Sleep(10);

                                                        // False leads to the thumbnail and insert. True only
                                                        // reactivates rows with this path, undoing
                                                        // BlankFiles for files still present.
                                                        if (!oBinFile.DoesFileExist())
                                                        {
                                                            newFileCount += 1;
                                                            try { NewFileCount(newFileCount); } catch { }

                                                            // Any exception in this block is swallowed,
                                                            // including one from a CurrentPicture raise with no
                                                            // subscriber. Only the size filters' continue skips
                                                            // the insert below.
                                                            try
                                                            {
                                                                //generate a thumbnail
                                                                Bitmap img = new Bitmap(rootEntries[index]);

                                                                oBinFile.Width = img.Width ;
                                                                oBinFile.Height = img.Height;

                                                                Color c;
                                                                // Reading pixel (0, 0) loads the whole image. Its
                                                                // color goes on the record as three channels.
                                                                c = img.GetPixel(0, 0);

                                                                oBinFile.R = c.R;
                                                                oBinFile.B = c.B;
                                                                oBinFile.G = c.G;

                                                                

                                                               //  width filter
                                                                if (oBinFile.Width < _minimumWidth)
                                                                {
                                                                    // Images smaller than the minimum skip the insert
                                                                    // entirely, so they are never stored. The image is
                                                                    // disposed first, releasing its file.
                                                                    img.Dispose();
                                                                    // This continue moves to the next entry for the same
                                                                    // pattern, past AddBinFile.
                                                                    continue;
                                                                }

                                                                if (oBinFile.Height < _minimumHeight)
                                                                {
                                                                    img.Dispose();
                                                                    continue;
                                                                }


                                                                #region generate thumbnail
                                                                // generate a thumbnail


                                                                int iImageResultant = (img.Width > img.Height) ? img.Width : img.Height;

                                                                // Images whose longer side is 150 or less keep their
                                                                // size. Wider or square images become 200 wide with
                                                                // height 200*h/w. For example, 1000x800 becomes
                                                                // 200x160. Taller images become 150 tall with width
                                                                // 150*w/h. For example, 800x1000 becomes 120x150.
                                                                if (iImageResultant <= _imageHeight)
                                                                {
                                                                    _width = img.Width;
                                                                    _height = img.Height;
                                                                }
                                                                else if (img.Width >= img.Height)
                                                                {
                                                                    // Boundary cases: 151x151 has a longer side over 150
                                                                    // and equal sides, so it becomes 200x200. 160x100
                                                                    // becomes 200x125, which is larger than the source.
                                                                    _width = _imageWidth;
                                                                    _height = _imageWidth * ((double)img.Height / (double)img.Width);
                                                                }
                                                                else
                                                                {
                                                                    _height = _imageHeight;
                                                                    _width = _imageHeight * ((double)img.Width / (double)img.Height);
                                                                }

                                                                Image imgThumb;
                                                                // Sizes are truncated to int, so 1000x333 gives 200
                                                                // x 66.6 and then 200x66. The callback is null and
                                                                // the data pointer is zero.
                                                                imgThumb = img.GetThumbnailImage((int)_width, (int)_height, null, new System.IntPtr());
                                                                // The source image is disposed as soon as the
                                                                // thumbnail exists, which releases its file before
                                                                // the save.
                                                                img.Dispose();
                                                                img = null;

                                                                //generate its path

                                                                Int64 ticks = System.DateTime.Now.Ticks;
                                                                // The file name is the current clock tick count, so
                                                                // two thumbnails made within one tick get the same
                                                                // name.
                                                                string _thumbNailFileName = Path.Combine(Global.Global.ThumbNailPath, ticks.ToString() + ".jpg");

                                                                oBinFile.FriendlyName = _thumbNailFileName;

                                                                // When that name already exists, nothing is saved
                                                                // and FriendlyName points to the file already there.
                                                                if (!File.Exists(oBinFile.FriendlyName))
                                                                {
                                                                    imgThumb.Save(oBinFile.FriendlyName);
                                                                    imgThumb.Dispose();
                                                                    imgThumb = null;
                                                                }

                                                                #endregion

                                                                // Reached only after a thumbnail name is set. Small
                                                                // images and failed loads skip it.
                                                                CurrentPicture(oBinFile.FriendlyName);

                                                             }
                                                             catch
                                                             {}

                                                             // Runs after the catch, so a file whose load failed
                                                             // is still inserted, without the size, color or
                                                             // thumbnail values.
                                                             oBinFile.AddBinFile();

                                                        }
                                                        else
                                                        {
                                                            // Reactivation matches on PhysicalName alone, and
                                                            // the record built above is not saved.
                                                            ActivateFile(oBinFile.PhysicalName);
                                                        }


                                                    }
                                                    catch { }
                                                }
                                            }
                                            catch { }

                                            //end of for 
                                        }
                                    }
                                }
                                catch (IOException)
                                {
                                }
                                catch (System.Security.SecurityException)
                                {
                                }
                                catch (UnauthorizedAccessException)
                                {
                                }
                                catch (ArgumentException)
                                {
                                }
                                // end of level 1
                                #endregion

                                #region level 2

                                try { DirectoryName("Getting sub-folders of " + d); } catch { }
                               
                                // Fills _subFolders with every folder below the root, depth first.
                                GetDirectories(d);

                                   // The count includes the thumbnail folder when it lies below
                                   // the root, but the loop skips that folder, so the
                                   // CurrentFolderCount values can have a gap.
                                   try {   FolderCount(_subFolders.Count ); } catch{}

                                for (int ij = 0; ij < _subFolders.Count; ij++)
                                {

                                    // The case-insensitive match keeps saved thumbnails from being
                                    // indexed as pictures. Only that exact folder is skipped;
                                    // folders below it are still crawled.
                                    if (_subFolders[ij].ToString().ToLower() == Global.Global.ThumbNailPath.ToLower())
                                    {
                                        continue;
                                    }

                                    try
                                    {
                                        // Both raises share one try, so when CurrentFolderCount
                                        // throws, DirectoryName is skipped for this folder. The
                                        // folder itself is still crawled.
                                        CurrentFolderCount(ij + 1);
                                        DirectoryName(_subFolders[ij].ToString());
                                    }
                                    catch {   }

                                    try
                                    {
                                       
                                            for (int jj = 0; jj < _types.Length; jj++)
                                            {
                                                // An unreadable folder throws here, and the catches
                                                // below drop its remaining patterns before the loop
                                                // moves to the next folder.
                                                string[] folderEntries = Directory.GetFileSystemEntries(_subFolders[ij].ToString(), _types[jj]);
                                                for (int j = 0; j < folderEntries.Length; j++)
                                                {

                                                    BinFile oBinFile = new BinFile();
                                                    oBinFile.DateLastChecked = _dateTime;
                                                    oBinFile.DoesExist = true;
                                                    // Full path of the file, which ActivateFile later
                                                    // matches against.
                                                    oBinFile.PhysicalName = folderEntries[j];
                                                    oBinFile.LevelId = 1;      // crawled level 2
                                                    oBinFile.LastSessionId = -1; //session neutral


                                                    try
                                                    {
                                                        if (File.Exists(folderEntries[j]))
                                                        {
                                                            _count += 1;

                                                            try
                                                            {
                                                               try { FileCount(_count); } catch { }

                                                                Thread.Sleep(10);

                                                                // Same split as for root files: new files are
                                                                // thumbnailed and inserted, while known ones are
                                                                // reactivated.
                                                                if (!oBinFile.DoesFileExist())
                                                                {
                                                                    
                                                                    newFileCount += 1;
                                                                    try { NewFileCount (newFileCount); } catch { }

                                                                    // As in the root block, an exception here is
                                                                    // swallowed and the insert after the catch still
                                                                    // runs.
                                                                    try
                                                                    {

                                                                        //generate a thumbnail

                                                                        Bitmap img = new Bitmap(folderEntries[j]);

                                                                        Color c;
                                                                        // Here the color is read before the size, unlike the
                                                                        // drive-root block. Both orders set the same record
                                                                        // fields.
                                                                        c = img.GetPixel(0, 0);

                                                                        oBinFile.R = c.R;
                                                                        oBinFile.B = c.B;
                                                                        oBinFile.G = c.G;

                                                                        oBinFile.Width = img.Width; ;
                                                                        oBinFile.Height = img.Height;

                                                                        // width filter
                                                                        if (oBinFile.Width < _minimumWidth)
                                                                        {
                                                                            // Too-small images are skipped without an insert; the
                                                                            // image is disposed first.
                                                                            img.Dispose();
                                                                            // Moves to the next entry of the current pattern in
                                                                            // this folder, with no insert.
                                                                            continue;
                                                                        }

                                                                        if (oBinFile.Height < _minimumHeight)
                                                                        {
                                                                            img.Dispose();
                                                                            continue;
                                                                        }

                                                                        #region generate thumbnail
                                                                       // generate a thumbnail
                                                                        int iImageResultant = (img.Width > img.Height) ? img.Width : img.Height;

                                                                        if (iImageResultant <= _imageHeight)
                                                                        {
                                                                            _width = img.Width;
                                                                            _height = img.Height;
                                                                        }
                                                                        else if (img.Width >= img.Height)
                                                                        {
                                                                            // Wide case: 1600x900 becomes 200 x 112.5, which
                                                                            // truncates to 200x112.
                                                                            _width = _imageWidth;
                                                                            _height = _imageWidth * ((double)img.Height / (double)img.Width);
                                                                        }
                                                                        else
                                                                        {
                                                                            _height = _imageHeight;
                                                                            _width = _imageHeight * ((double)img.Width / (double)img.Height);
                                                                        }

                                                                        Image imgThumb;
                                                                        // Same size rules as for root files. For example,
                                                                        // 1000x800 becomes 200x160.
                                                                        imgThumb = img.GetThumbnailImage((int)_width, (int)_height, null, new System.IntPtr());

                                                                        // Disposing the source before the save releases its
                                                                        // file.
                                                                        img.Dispose();
                                                                        img = null;

                                                                        //generate its path

                                                                        Int64 ticks = System.DateTime.Now.Ticks;
                                                                        string _thumbNailFileName = Path.Combine(Global.Global.ThumbNailPath, ticks.ToString() + ".jpg");

                                                                        oBinFile.FriendlyName = _thumbNailFileName;

                                                                        // If the tick-based name already exists, the save is
                                                                        // skipped and the record still takes that name.
                                                                        if (!File.Exists(oBinFile.FriendlyName))
                                                                        {
                                                                            imgThumb.Save(oBinFile.FriendlyName);
                                                                            imgThumb.Dispose();
                                                                            imgThumb = null;
                                                                        }
                                                                        #endregion

                                                                        // When no subscriber is attached, this throws into
                                                                        // the catch just below.
                                                                        CurrentPicture(oBinFile.FriendlyName);

                                                                     }
                                                                    catch
                                                                    {}
                                                                    
                                                                    // Inserts each file whose DoesFileExist result was
                                                                    // false, unless a size filter skipped it.
                                                                    oBinFile.AddBinFile();
                                                                   
                                                                }
                                                                else
                                                                {
                                                                   // Clears the ignored flag set by BlankFiles for this
                                                                   // path.
                                                                   ActivateFile(oBinFile.PhysicalName);
                                                                }
                                                            }
                                                            catch {}
                                                        }
                                                    }
                                                    catch { }

                                                }
                                            }
                                    }
                                    catch (IOException)
                                    {
                                    }
                                    catch (System.Security.SecurityException)
                                    {
                                    }
                                    catch (UnauthorizedAccessException)
                                    {
                                    }
                                    catch (ArgumentException)
                                    {
                                    }

                                }
                                #endregion
                            }
                        }
                    }
                }
                else
                {
               

                    //start crawl from the search paths


                    foreach (string p in _searchPaths )
                    {
                        // A search path equal to the thumbnail folder, ignoring case, is skipped
                        // whole, at both levels.
                        if (p.ToLower() == Global.Global.ThumbNailPath.ToLower())
                        {
                            continue;
                        }


                        #region level 1
                        try
                        {
                            _subFolders.Clear();
                            // Status shows the search path being crawled.
                            try { DirectoryName(p); } catch { }


                            //first crawl the root directory level 1

                            for (int ii = 0; ii < _types.Length; ii++)
                            {
                                // The configured path can be any folder, and only its own files
                                // are searched here.
                                string[] rootEntries = Directory.GetFileSystemEntries(p, _types[ii]);

                                for (int index = 0; index < rootEntries.Length; index++)
                                {
                                    BinFile oBinFile = new BinFile();
                                    oBinFile.DateLastChecked = _dateTime;
                                    oBinFile.DoesExist = true;
                                    oBinFile.PhysicalName = rootEntries[index];
                                    oBinFile.LevelId = 1;      // crawled level 1 search
                                    oBinFile.LastSessionId = -1; //session neutral


                                    try
                                    {
                                        // Filters out matching directories and entries removed
                                        // since the search.
                                        if (File.Exists(rootEntries[index]))
                                        {
                                            _count += 1;

                                            try
                                            {

                                                try { FileCount(_count); } catch { }
                                                Thread.Sleep(10);

                                                // Decides between insert and reactivation, as for
                                                // drive roots.
                                                if (!oBinFile.DoesFileExist())
                                                {
                                                    newFileCount += 1;
                                                    try { NewFileCount(newFileCount); } catch { }

                                                    // Errors from loading, the size filters' reads, the
                                                    // thumbnail or the event are swallowed here.
                                                    try
                                                    {
                                                        //generate a thumbnail
                                                        Bitmap img = new Bitmap(rootEntries[index]);

                                                        Color c;
                                                        c = img.GetPixel(0, 0);

                                                        oBinFile.R = c.R;
                                                        oBinFile.B = c.B;
                                                        oBinFile.G = c.G;

                                                        oBinFile.Width = img.Width; ;
                                                        oBinFile.Height = img.Height;

                                                        // width filter
                                                        if (oBinFile.Width < _minimumWidth)
                                                        {
                                                            img.Dispose();
                                                            // Skips to the next entry of this pattern without
                                                            // inserting.
                                                            continue;
                                                        }

                                                        if (oBinFile.Height < _minimumHeight)
                                                        {
                                                            img.Dispose();
                                                            continue;
                                                        }

                                                        #region generate thumbnail
                                                        // generate a thumbnail


                                                        int iImageResultant = (img.Width > img.Height) ? img.Width : img.Height;

                                                        // Square example: 150x150 keeps its size, since its
                                                        // longer side is not over 150.
                                                        if (iImageResultant <= _imageHeight)
                                                        {
                                                            _width = img.Width;
                                                            _height = img.Height;
                                                        }
                                                        else if (img.Width >= img.Height)
                                                        {
                                                            // Wide case: 400x300 becomes 200 x 150.
                                                            _width = _imageWidth;
                                                            _height = _imageWidth * ((double)img.Height / (double)img.Width);
                                                        }
                                                        else
                                                        {
                                                            _height = _imageHeight;
                                                            _width = _imageHeight * ((double)img.Width / (double)img.Height);
                                                        }

                                                        Image imgThumb;
                                                        // Truncation to int drops fractions, so 1000x700
                                                        // gives 200x140.
                                                        imgThumb = img.GetThumbnailImage((int)_width, (int)_height, null, new System.IntPtr());
                                                        img.Dispose();
                                                        img = null;

                                                        //generate its path

                                                        Int64 ticks = System.DateTime.Now.Ticks;
                                                        string _thumbNailFileName = Path.Combine(Global.Global.ThumbNailPath, ticks.ToString() + ".jpg");

                                                        oBinFile.FriendlyName = _thumbNailFileName;

                                                        // The save runs only for a name not yet taken.
                                                        if (!File.Exists(oBinFile.FriendlyName))
                                                        {
                                                            imgThumb.Save(oBinFile.FriendlyName);
                                                            imgThumb.Dispose();
                                                            imgThumb = null;
                                                        }

                                                        #endregion

                                                        // Carries the thumbnail path, not the source path.
                                                        CurrentPicture(oBinFile.FriendlyName);

                                                    }
                                                    catch
                                                    { }

                                                    // Also inserts files whose load failed, since this
                                                    // line follows the catch.
                                                    oBinFile.AddBinFile();

                                                }
                                                else
                                                {
                                                    // Marks the existing row for this path as not
                                                    // ignored.
                                                    ActivateFile(oBinFile.PhysicalName);
                                                }


                                            }
                                            catch { }
                                        }
                                    }
                                    catch { }

                                    //end of for 
                                }
                            }
                        }
                        catch (IOException)
                        {
                        }
                        catch (System.Security.SecurityException)
                        {
                        }
                        catch (UnauthorizedAccessException)
                        {
                        }
                        catch (ArgumentException)
                        {
                        }
                        // end of level 1
                        #endregion

                        #region level 2

                        try { DirectoryName("Getting sub-folders of " + p); }
                        catch { }

                        // Appends to the _subFolders just cleared. Unreadable folders are caught
                        // inside GetDirectories, which leaves the list with whatever was
                        // collected.
                        GetDirectories(p);

                        try { FolderCount(_subFolders.Count); }
                        catch { }

                        // Walks the collected folders in the order GetDirectories added them, so
                        // each parent comes before its children.
                        for (int ij = 0; ij < _subFolders.Count; ij++)
                        {
                            if (_subFolders[ij].ToString().ToLower() == Global.Global.ThumbNailPath.ToLower())
                            {
                                continue;
                            }

                            try
                            {
                                // A missing CurrentFolderCount subscriber also skips
                                // DirectoryName, though not the crawl of the folder.
                                CurrentFolderCount(ij + 1);
                                DirectoryName(_subFolders[ij].ToString());
                            }
                            catch { }

                            try
                            {

                                for (int jj = 0; jj < _types.Length; jj++)
                                {
                                    // Matching directories are returned as well, and File.Exists
                                    // drops them below.
                                    string[] folderEntries = Directory.GetFileSystemEntries(_subFolders[ij].ToString(), _types[jj]);
                                    for (int j = 0; j < folderEntries.Length; j++)
                                    {

                                        BinFile oBinFile = new BinFile();
                                        oBinFile.DateLastChecked = _dateTime;
                                        oBinFile.DoesExist = true;
                                        oBinFile.PhysicalName = folderEntries[j];
                                        oBinFile.LevelId = 1;      // crawled level 2
                                        oBinFile.LastSessionId = -1; //session neutral


                                        try
                                        {
                                            // Only existing files are counted and raised through
                                            // FileCount.
                                            if (File.Exists(folderEntries[j]))
                                            {
                                                _count += 1;

                                                try
                                                {
                                                    try { FileCount(_count); } catch { }

                                                    Thread.Sleep(10);

                                                    // Reactivation and insert follow the same rules as
                                                    // in the other three loops.
                                                    if (!oBinFile.DoesFileExist())
                                                    {

                                                        newFileCount += 1;
                                                        try { NewFileCount (newFileCount); } catch { }

                                                        // Any failure in loading, thumbnailing or raising
                                                        // CurrentPicture lands in the empty catch, and the
                                                        // insert still follows.
                                                        try
                                                        {

                                                            //generate a thumbnail

                                                            Bitmap img = new Bitmap(folderEntries[j]);

                                                            Color c;
                                                            c = img.GetPixel(0, 0);

                                                            oBinFile.R = c.R;
                                                            oBinFile.B = c.B;
                                                            oBinFile.G = c.G;

                                                            oBinFile.Width = img.Width; ;
                                                            oBinFile.Height = img.Height;

                                                            // width filter
                                                            if (oBinFile.Width < _minimumWidth)
                                                            {
                                                                img.Dispose();
                                                                // This continue passes over AddBinFile to the next
                                                                // entry.
                                                                continue;
                                                            }

                                                            if (oBinFile.Height < _minimumHeight)
                                                            {
                                                                img.Dispose();
                                                                continue;
                                                            }

                                                            #region generate thumbnail
                                                            // generate a thumbnail
                                                            int iImageResultant = (img.Width > img.Height) ? img.Width : img.Height;

                                                            if (iImageResultant <= _imageHeight)
                                                            {
                                                                // Small images keep their own size, such as 120x90.
                                                                _width = img.Width;
                                                                _height = img.Height;
                                                            }
                                                            else if (img.Width >= img.Height)
                                                            {
                                                                _width = _imageWidth;
                                                                _height = _imageWidth * ((double)img.Height / (double)img.Width);
                                                            }
                                                            else
                                                            {
                                                                _height = _imageHeight;
                                                                // Example: 600x1200 becomes 75x150.
                                                                _width = _imageHeight * ((double)img.Width / (double)img.Height);
                                                            }

                                                            Image imgThumb;
                                                            // The size arguments are the truncated doubles.
                                                            imgThumb = img.GetThumbnailImage((int)_width, (int)_height, null, new System.IntPtr());

                                                            img.Dispose();
                                                            img = null;

                                                            //generate its path

                                                            Int64 ticks = System.DateTime.Now.Ticks;
                                                            // Each thumbnail goes into the shared thumbnail
                                                            // folder, which the crawl skips.
                                                            string _thumbNailFileName = Path.Combine(Global.Global.ThumbNailPath, ticks.ToString() + ".jpg");

                                                            oBinFile.FriendlyName = _thumbNailFileName;

                                                            if (!File.Exists(oBinFile.FriendlyName))
                                                            {
                                                                imgThumb.Save(oBinFile.FriendlyName);
                                                                imgThumb.Dispose();
                                                                imgThumb = null;
                                                            }
                                                            #endregion

                                                            // Raised only when the thumbnail step got this far.
                                                            CurrentPicture(oBinFile.FriendlyName);

                                                        }
                                                        catch
                                                        { }

                                                        // Inserts the record, whether or not the thumbnail
                                                        // step finished.
                                                        oBinFile.AddBinFile();

                                                    }
                                                    else
                                                    {
                                                        // Clears the ignore flag for rows with this path.
                                                        ActivateFile(oBinFile.PhysicalName);
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }

                                    }
                                }
                            }
                            catch (IOException)
                            {
                            }
                            catch (System.Security.SecurityException)
                            {
                            }
                            catch (UnauthorizedAccessException)
                            {
                            }
                            catch (ArgumentException)
                            {
                            }

                        }
                        #endregion

                       
                        //end of root
                    }

                    //end of else
                }

                //final catch exceptions
            }
            catch (IOException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            
            finally
            {

                // ActivateDuplicate runs before "Done" and Stopped, so subscribers see the updated
                // duplicate state. If ActivateDuplicate or Stopped throws, the rest are skipped
                // silently.
                try
                {
                    ActivateDuplicate();

                    try { DirectoryName("Done"); } catch { }
                    Stopped();
                }
                catch { }

                // Runs on the worker itself, so the crawl thread aborts itself.
                Stop();
            }

        }



        /// <summary>
        /// Adds every folder below the path to _subFolders, depth first. Folders it cannot read are
        /// skipped with their whole subtree.
        /// </summary>
        private void GetDirectories(string path)
        {
            
            // One pause per folder visited, so a tree of 500 folders adds at least 5 seconds.
            Thread.Sleep(10);

            try
            {
                foreach (String d in Directory.GetDirectories(path))
                {
                    // Each folder is added before it is recursed into, so a parent always comes
                    // before its children.
                    _subFolders.Add(d);

                    // Wrapped like the other progress events, so a missing subscriber does not end
                    // the walk.
                    try { DirectoryName("Getting sub-folders of " + path); } catch { }

                    // Recursion depth follows folder nesting depth.
                    GetDirectories(d);
                }

            }
            catch (IOException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        private void SynchroniseFiles()
        {
 
             // first let us get the types of files to ignore
            _preference.GetUserPreferenceByKey("IgnoreFileType");

            // With no IgnoreFileType preference the method returns at once.
            if (_preference.Count == 0)
                return;
            
            // Only the first entry is used.
            _ignoreTypeList = _preference[0].UserPreferenceValue;

            String[] vals = _ignoreTypeList.Split(';');
            for (int i = 0; i < vals.Length; i++)
            {
                // Builds, for each value, a statement that sets Ignore to -1 on rows whose
                // PhysicalName ends with it. For example, ".tmp" gives LIKE '%.tmp'.
                String ignorePattern = "UPDATE BinFile SET BinFile.Ignore = -1 WHERE BinFile.PhysicalName LIKE '%" + vals[i] + "';";
            }
        }

        /// <summary>
        /// this method marks all files as ignored
        /// </summary>
        private void BlankFiles()
        {
            // BinFileId >= 0 matches every row with a non-negative id. Because CrawlStart runs
            // this first, a row stays ignored unless a later ActivateFile clears it.
            String sql = "UPDATE BinFile SET BinFile.Ignore = -1 WHERE BinFile.BinFileId >= 0;";
            BinFile obj = new BinFile();
            // GenericUpdate runs the statement as given.
            obj.GenericUpdate(sql);

        }

        /// <summary>
        /// this activate files that were resolved 
        /// </summary>
        private void ActivateFile(String path)
        {
            // Doubling each single quote keeps it inside the SQL string literal, so it's.jpg
            // becomes it''s.jpg. A null path concatenates as an empty string.
            String safePath = path == null ? null : path.Replace("'", "''");
            String sql = "UPDATE BinFile SET BinFile.Ignore = 0 WHERE BinFile.PhysicalName= '" + safePath + "';";
            BinFile obj = new BinFile();
            obj.GenericUpdate(sql);

        }

        /// <summary>
        /// this is to active those duplicates that are already in the database & still have threir respective binfiles
        /// </summary>
        private void ActivateDuplicate()
        {
            // Sets BinActionId to 4 on each duplicate row whose DuplicateId is the BinFileId of a
            // BinFile with DoesExist = -1.
            String sql = "UPDATE BinFileDuplicate SET BinFileDuplicate.BinActionId = 4 WHERE  BinFileDuplicate.DuplicateId IN (SELECT BinFileId FROM BinFile WHERE BinFile.DoesExist = -1);";
            BinFileDuplicate obj = new BinFileDuplicate();
            // The update goes through a BinFileDuplicate instance.
            obj.GenericUpdate(sql);

        }
        /// <summary>
        /// search immediately returns result, never discontinues
        /// </summary>
        /// <returns></returns>
        public bool CrawlStart()
        {
            // Returns true whenever the thread starts. An exception from BlankFiles or int.Parse
            // propagates to the caller instead.
            bool success = false;

            // Blanking comes first and on the calling thread. ActivateFile calls during the crawl
            // then clear the flag for files still found.
            BlankFiles();
            // Clearing keeps paths from an earlier CrawlStart from carrying over.
            _searchPaths.Clear();

            #region initialise search context
           
            //get the file types

            _preference.GetUserPreferenceByKey("FileType");
            // With no FileType preference the pattern is the default "*.bmp;*.jpg".
            if (_preference.Count > 0)
            {
                // Only the first FileType entry is used, and its value is split on semicolons in
                // CrawlDisks.
                _pattern = _preference[0].UserPreferenceValue;
            }
            else
            {
                _pattern = "*.bmp;*.jpg";
            }


            // start the search
            _preference.GetUserPreferenceByKey("SearchPath");

            // Every SearchPath entry with a non-empty value is added. There is no duplicate check,
            // so a repeated path is crawled twice.
            for (int i = 0; i < _preference.Count ; i++)
            {
                if (_preference[i].UserPreferenceValue !="" )
                {
                    _searchPaths.Add( _preference[i].UserPreferenceValue );
                } 
            }

            // Without this preference, the value from the previous call, or 64, stays in place.
            _preference.GetUserPreferenceByKey("MinimumWidth");
            if (_preference.Count > 0)
            {
                // int.Parse throws on a non-numeric value, and CrawlStart then fails after files are
                // already blanked.
                _minimumWidth = int.Parse(_preference[0].UserPreferenceValue);
            }

            _preference.GetUserPreferenceByKey("HeightWidth");
            if (_preference.Count > 0)
            {
                // The HeightWidth preference sets the minimum height.
                _minimumHeight = int.Parse(_preference[0].UserPreferenceValue);
            }
#endregion 
            // dispatch this into a separate thread
           
            _worker = new Thread(new ThreadStart(this.CrawlDisks));
            // CrawlStart returns right after starting; completion is reported through Stopped.
            _worker.Start();

            // Set only after the thread has started.
            success = true;

            return success;
        }

        public void Stop()
        {
            // Does nothing before CrawlStart or after an earlier Stop cleared the field.
            if (_worker != null)
            {
                try
                {
                    // Any exception from Abort is swallowed. When called from the crawl's finally,
                    // this aborts the calling thread itself.
                    _worker.Abort();
                    _worker = null;
                } catch {
                    
                 }
            }
        }
        /// <summary>
        /// Suspends the crawl thread mid-step.
        /// </summary>
        public void Pause()
        {
            try
            {
                // With a null _worker the call throws, and the catch turns it into a no-op.
                _worker.Suspend();
            }
            catch
            {
            
            }
        }

        /// <summary>
        /// Undoes Pause on the same thread.
        /// </summary>
        public void Resume()
        {
            try
            {
                // Resuming a thread that is not suspended throws ThreadStateException, which is
                // swallowed, as is a null _worker.
                _worker.Resume();
            }
            catch
            {
            
            }
        }
        
    }
}
