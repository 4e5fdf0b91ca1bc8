/*****************************************************************
 * Nom    : Deduplicator.xaml.cs
 * Resume : copie 'un bins' et inliste les fichiers telecharge 
  ******************************************************************/

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BinBot;
using System.IO;
using System.Threading;
using System.Windows.Media.Animation;
using FENLEVIA.BusinessObjects;
using System.Windows.Threading;
using System.Diagnostics;

namespace BinBot
{
	/// <summary>
	/// Résume : classe qui permet d'inliste visuellement les images a efaacer dans un
	/// et semi automatique
	/// </summary>
    public partial class Deduplicator : UserControl
    {
        #region Class Scope Declarations

        /// <summary>
        /// Finds duplicate images recorded in a shared collection, shows each one as a selectable
        /// thumbnail, and deletes the ones the user checks. Start launches a background thread that
        /// loads all stored duplicate rows and posts each one to the UI thread, where Add builds
        /// its thumbnail. New rows arrive through the global DuplicateFound event and are picked up
        /// by the same loop. The collection is shared by that thread, the event thread and the UI
        /// thread, and is locked for each add or removal; _currentIndex marks the next row to show.
        /// Deletion takes two steps: ConstructDeleteList moves checked thumbnails into _deleteList,
        /// then DeleteImages handles each one on the UI thread.
        /// </summary>
        public delegate void Action();

        /// <summary>
        /// Raised from the worker thread with the collection's current row count, once a second
        /// while it waits and again after each row is posted.
        /// </summary>
        public delegate void DuplicateAddedHandler(int count);
        public event DuplicateAddedHandler DuplicateAdded;

        public delegate void DeleteFileHandler();
        public event DeleteFileHandler DeletedFile;

        /// <summary>
        /// Raised from the worker thread with a status text before each row is posted.
        /// </summary>
        public delegate void ActivityChangedHandler(string activity);
        public event ActivityChangedHandler ActivityChanged;

        private static Action EmptyDelegate = delegate() { };

        /// <summary>
        /// Rows of found duplicates; also the lock object that guards adds and removals made on
        /// different threads.
        /// </summary>
        private BinFileDuplicateCollection _collection = new BinFileDuplicateCollection();

        /// <summary>
        /// Index of the next collection row to turn into a thumbnail; it moves back by one whenever
        /// a row already shown is removed.
        /// </summary>
        private int _currentIndex = 0;
        private Thread _worker;
        
        /// <summary>
        /// Thumbnails on screen that are not queued for deletion; a thumbnail's Ordinal is its
        /// position in this list when it was created.
        /// </summary>
        private List<DuplicateThumbnail> _duplicates = new List<DuplicateThumbnail>();
        /// <summary>
        /// Filled by ConstructDeleteList and worked through by DeleteImages.
        /// </summary>
        private List<DuplicateThumbnail> _deleteList = new List<DuplicateThumbnail>();

        private bool _threadRun = true;
        private bool _isDeleting = false;
        private bool _isAdding = false;
        private bool _isRegistered = false;
        /// <summary>
        /// Starts true; the constructor clears it when fewer than three deletions are stored, and a
        /// registration change clears it too; nothing here sets it back. Each thumbnail copies it
        /// when created.
        /// </summary>
        private bool _atDeleteLimit = true;
       

        #endregion

        /// <summary>
        /// Résume : le constructeur
        /// </summary>
        public  Deduplicator()
        {
            InitializeComponent();
            string appPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            string path = appPath + @"\FENLEVIA.WorkerProcess.exe";

            // trim off file:\\
            path = path.Replace(@"file:\", "");

            // ActionDeleteList starts this executable for each file it deletes.
            FENLEVIA.Global.Global.ConsolePath = path;

            FENLEVIA.Global.Global.DuplicateFound +=new FENLEVIA.Global.Global.DuplicateFoundHandler(Global_DuplicateFound);
            // The thread is created here but not started; Start launches it, and a thread can be
            // started only once.
            _worker = new System.Threading.Thread(new ThreadStart(AddElement));
            _worker.Name = "DeduplicatorWorker";
            _worker.SetApartmentState(ApartmentState.STA);

            FENLEVIA.Global.Global.RegistrationChanged +=  new FENLEVIA.Global.Global.RegistrationChangedHandler(Global_RegistrationChanged);
            // Example: a stored count of 2 keeps the first three thumbnails selectable for an
            // unregistered user, while 3 or more disables every thumbnail until registration.
            int deleteCount = _collection.GetDuplicateDeleteCount();
            if (deleteCount < 3)
            {
                _atDeleteLimit = false;
            }
        }
        
        /// <summary>
        /// Résume : la methode principale de cette classe en threade
        /// 
        /// </summary>
        private void AddElement()
        {

            // Loads every stored duplicate row before the loop; rows from the DuplicateFound event
            // are added later.
            _collection.GetAllBinFileDuplicates();
            // Each pass waits for rows not yet shown, then posts them one at a time; _threadRun is
            // read only here, between passes.
            while (_threadRun)
            {
                // A ThreadAbortException from Stop is rethrown by the runtime at the end of the
                // outer catch, which ends the thread; any other exception just starts the next
                // pass.
                try
                {
                    // While every row has been shown, the thread idles here and reports the count
                    // each second; this loop does not read _threadRun, so only Stop's Abort ends a
                    // thread waiting here.
                    while (_collection.Count == _currentIndex)
                    {
                        try
                        {
                            // Building a delegate from the event throws when no handler is
                            // attached, and the empty catch lets the loop go on.
                            DuplicateAddedHandler action = new DuplicateAddedHandler(DuplicateAdded);
                            action(_collection.Count);
                        }
                        catch
                        {
                            
                        }
                        System.Threading.Thread.Sleep(1000);
                    }


                    // i only limits the number of passes; the row actually shown is always the one
                    // at _currentIndex, which removals can move back.
                    for (int i = _currentIndex; i < _collection.Count; i++)
                    {

                        try
                        {
                            ActivityChangedHandler activity = new ActivityChangedHandler(ActivityChanged);
                            activity("Comparing images...");
                        }
                        catch
                        {
                            
                        }


                        // Rows are added and removed on other threads under the same lock, and
                        // every removal of a shown row steps _currentIndex back, so the next row
                        // to show is always the one at _currentIndex.
                        lock (_collection)
                        {
                            if (_currentIndex >= _collection.Count)
                            {
                                break;
                            }
                            // BeginInvoke returns at once, so Add runs later on the UI thread and
                            // may step _currentIndex back after this increment.
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<BinFileDuplicate>(Add), _collection[_currentIndex]);
                            _currentIndex++;
                        }
                        

                        try
                        {
                            DuplicateAddedHandler action = new DuplicateAddedHandler(DuplicateAdded);
                            action(_collection.Count);
                        }
                        catch
                        {
                            
                        }



                        System.Threading.Thread.Sleep(10);
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }


        /// <summary>
        /// Résume : crée les tignnails a mettre dans le panel afficher
        /// </summary>
        /// <param name="duplicate">La copy en question</param>
        private void Add(BinFileDuplicate duplicate)
        {
            try
            {
                // Runs on the UI thread. The thumbnail needs its ids, Ordinal and registration
                // flags before Render and EvaluateRegistration read them.
                DuplicateThumbnail thumb = new DuplicateThumbnail();
                thumb.BinFileId = duplicate.BinFileId;
                thumb.DuplicateId = duplicate.DuplicateId;
                // The first thumbnail gets Ordinal 0, the fourth gets 3; for an unregistered user
                // not at the delete limit, only Ordinals 0 to 2 stay selectable.
                thumb.Ordinal = _duplicates.Count;
                thumb.IsRegistered = _isRegistered;
                thumb.AtDeleteLimit = _atDeleteLimit;

                // Render returns false when the file record or the image cannot be loaded; such
                // rows are dropped from the collection instead of shown.
                bool isAdded = thumb.Render();

                if (isAdded)
                {
                    thumb.EvaluateRegistration();
                    _panel.Children.Add(thumb);
                    _duplicates.Add(thumb);
                }
                else
                {
                    // collection item faulty, delete
                    try
                    {
                        lock (_collection)
                        {
                            // Comparing the count before and after the delete means _currentIndex
                            // moves back only if the row actually left the in-memory collection.
                            int count = _collection.Count;
                            _collection.DeleteBinFileDuplicate(duplicate.MapId);
                            // The row was shown already, so the rows after it move down one.
                            if (_collection.Count < count)
                            {
                                _currentIndex--;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
            

        }

        /// <summary>
        /// Global_RegistrationChanged() -
        /// 
        /// </summary>
        private void Global_RegistrationChanged(bool isRegistered)
        {
            // Runs on whatever thread raises the event. Either way the delete limit is lifted, but
            // existing thumbnails are updated only when registration turns on.
            _isRegistered = isRegistered;
            _atDeleteLimit = false;
            if (_isRegistered)
            {
                // Invoke blocks until the UI thread has updated the thumbnails, which can be
                // changed only on that thread.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(ActivateThumbNails));
            }
            
        }


        /// <summary>
        /// ActivateThumbNails() -
        /// 
        /// </summary>
        private void ActivateThumbNails()
        {
            // Only thumbnails still in _duplicates are refreshed; those already moved to
            // _deleteList keep their old state.
            for (int i = 0; i < _duplicates.Count; i++)
            {
                _duplicates[i].IsRegistered = _isRegistered;
                _duplicates[i].AtDeleteLimit = false;
                _duplicates[i].EvaluateRegistration();
            }
        }
        
        
        /// <summary>
        /// Global_DuplicateFound() -
        /// 
        /// </summary>
        /// <param name="binFileId"></param>
        /// <param name="duplicateId"></param>
        private void Global_DuplicateFound(int binFileId, int duplicateId)
        {
            // The row is loaded outside the lock and added under it, so the worker's next check of
            // the count sees it.
            BinFileDuplicate bfd = new BinFileDuplicate();
            bfd.GetBinFileDuplicate(binFileId, duplicateId);

            lock (_collection)
            {
                _collection.Add(bfd);
            }
        }

        /// <summary>
        /// Résume : met en route le processus de de'chargement des images  
        ///
        /// </summary>
        public void Start()
        {
            try
            {
                // Throws if the thread is running, has already been started, or was cleared by
                // Stop; the empty catch ignores each of these.
                _worker.Start();
            }
            catch
            {

            }
            
        }


        /// <summary>
        /// SelectAll() - used by the related toobal button
        /// 
        /// </summary>
        public void SelectAll()
        {
            for (int i = 0; i < _duplicates.Count; i++)
            {
                // Setting IsChecked runs the thumbnail's Checked handler, which shows its border,
                // or a registration message for thumbnails an unregistered user may not select.
                _duplicates[i]._check.IsChecked = true;
            }
        }


        /// <summary>
        /// DeselectAll() -  used by the related tool bar button
        /// 
        /// </summary>
        public void DeselectAll()
        {
            for (int i = 0; i < _duplicates.Count; i++)
            {
                // Unchecking runs the same handler through the Unchecked event, which hides the
                // border.
                _duplicates[i]._check.IsChecked = false;
            }
        }

        /// <summary>
        /// Résume : arrete la recherche et la downloading d'images
        /// </summary>
       public void Stop()
       {
           // Cleared first, so the loop would end at its next pass even if the abort below failed.
           _threadRun = false;
           if (_worker != null)
           {
               try
               {
                   // Abort raises ThreadAbortException inside AddElement; clearing _worker means
                   // Pause, Resume and Start afterwards throw and fall into their empty catches.
                   // Abort throws for a suspended thread, so a paused worker is resumed first.
                   if ((_worker.ThreadState & System.Threading.ThreadState.Suspended) != 0)
                   {
                       _worker.Resume();
                   }
                   _worker.Abort();
                   _worker = null;
               }
               catch
               {

               }
           }
       }

       /// <summary>
       /// Résume sus´pend temporairement l'enumeration d'images
       /// </summary>
       public void Pause()
       {
           try
           {
               // Suspend throws if the worker is not running or was cleared by Stop; the catch
               // ignores it.
               _worker.Suspend();
           }
           catch
           {
               
           }
           
       }

       /// <summary>
       /// Résume : désuspend l'enumeration d'images
       /// </summary>
       public void Resume()
       {
           try
           {
               // Resume throws on a thread that is not suspended, which the catch ignores.
               _worker.Resume();
           }
           catch
           {
               
           }
       }

       /// <summary>
       /// DeleteImages() - 
       /// 
       /// </summary>
       /// <param name="worker"></param>
       /// <param name="e"></param>
       public void DeleteImages(BackgroundWorker worker, DoWorkEventArgs e)
       {
           // Expects ConstructDeleteList to have filled _deleteList. Each entry is handled on the
           // UI thread through a blocking Invoke, so the count read after it already shows the
           // result.
           _isDeleting = true;
           Exception error = null;
           // Count is read every pass because ActionDeleteList removes unchecked entries; i is
           // then stepped back, so the entry sliding into slot i is not skipped, and no progress
           // is reported for the entry that went back to the shown list.
           for (int i = 0; i < _deleteList.Count; i++)
           {
               try
               {
                   int count = _deleteList.Count;
                   // Invoke passes exceptions from ActionDeleteList back to this thread, where the
                   // catch below records them.
                   this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<int>(ActionDeleteList), i);
                   if (_deleteList.Count < count)
                   {
                       i--;
                       continue;
                   }
                   // The progress value is the list index, not a percentage.
                   worker.ReportProgress(i);
                   System.Threading.Thread.Sleep(100);
               }
               catch (Exception ex)
               {
                   // The other items are still deleted; the first failure is reported at the end.
                   if (error == null)
                   {
                       error = ex;
                   }
               }
           }

           // Cleared before any rethrow, so callers see the run as finished even when it failed.
           _isDeleting = false;
           if (error != null)
           {
               throw error;
           }
       }

       /// <summary>
       /// ClearDownDeleteList() - 
       /// 
       /// </summary>
       public void ClearDownDeleteList()
       {
           // Only empties the list; its thumbnails are neither put back into _duplicates nor
           // removed from the panel.
           _deleteList.Clear();
       }

       /// <summary>
       /// RemoveFromPanel() - 
       /// 
       /// </summary>
       /// <param name="thumbNail"></param>
       public void RemoveFromPanel(DuplicateThumbnail thumbNail)
       {
           try
           {
               // Removes the thumbnail from the display only; _duplicates and _deleteList are left
               // unchanged.
               _panel.Children.Remove(thumbNail);
               _panel.InvalidateVisual();
           }
           catch
           {
               
           }
           
       }

       /// <summary>
       /// GetDuplicateAtIndex() - 
       /// 
       /// </summary>
       /// <param name="index"></param>
       /// <returns></returns>
       public DuplicateThumbnail GetDuplicateAtIndex(int index)
       {
           // Indexes _deleteList, not the shown list; an index out of range gives null.
           DuplicateThumbnail duplicate = null;
           try
           {
               duplicate = _deleteList[index];
               return duplicate;
           }
           catch
           {
               return duplicate;
           }
       }


       /// <summary>
       /// SyncCollection() - 
       /// 
       /// </summary>
       /// <param name="binFileId"></param>
       private void SyncCollection(int binFileId)
       {
           // Receives the DuplicateId of a deleted file and matches rows on DuplicateId; only the
           // first match is marked and removed.
           for (int i = 0; i < _collection.Count; i++)
           {
               if (_collection[i].DuplicateId == binFileId)
               {
                   try
                   {
                       // The row is marked with action 1 and saved through SetActionLevel before
                       // it leaves the list; a failure there does not stop the removal.
                       _collection[i].BinActionId = 1;
                       _collection[i].SetActionLevel();

                   }
                   catch
                   {

                   }
                   try
                   {
                       // The worker reads the collection under the same lock; _currentIndex is kept
                       // in step with it, as the removed row was shown already.
                       lock (_collection)
                       {
                           _collection.RemoveAt(i);
                           _currentIndex--;
                       }
                       System.Threading.Thread.Sleep(10);
                   }
                   catch
                   {

                   }
                   // Stops after the first match, since RemoveAt has shifted the later indexes.
                   break;
               }
           }
       }

       /// <summary>
       /// ConstructDeleteList() - 
       /// 
       /// </summary>
       public void ConstructDeleteList()
       {
           try
           {
               lock (_collection)
               {
                   // Moves checked thumbnails in order and steps i back after each move. Example:
                   // with checks at 1 and 2, item 1 moves, item 2 slides into slot 1 and is taken
                   // on the repeat. The list is not cleared first, so a second call appends to it.
                   for (int i = 0; i < _duplicates.Count; i++)
                   {
                       if (_duplicates[i]._check.IsChecked.Value)
                       {
                           _deleteList.Add(_duplicates[i]);
                           _duplicates.RemoveAt(i);
                           i--;
                       }
                   }
               }
           }
           catch (Exception ex)
           {

           }
       }

       
       /// <summary>
       /// ActionDeleteList() - 
       /// 
       /// </summary>
       /// <param name="index"></param>
       private void ActionDeleteList(int index)
       {
           try
           {
               // A queued thumbnail the user has since unchecked goes back to the end of
               // _duplicates and is not deleted.
               if (_deleteList[index]._check.IsChecked.Value == false)
               {

                   _duplicates.Add(_deleteList[index]);
                   _deleteList.RemoveAt(index);
                   return;

               }

               else
               {
                   // DuplicateId names the duplicate copy's record, which is the one deleted; the
                   // original record is left alone.
                   int id = _deleteList[index].DuplicateId;
                   BinFile bf = new BinFile();
                   try
                   {
                       bf.GetBinFile(id);
                   }
                   catch (Exception ex)
                   {
                       throw ex;
                   }

                   // For an id of 0 or below no process is started, yet the record delete and the
                   // collection sync below still run.
                   if (bf.BinFileId > 0)
                   {
                       // instantiate deletion process

                       string info = bf.PhysicalName + "|" + bf.FriendlyName;    
                       // The executable gets one quoted argument: the physical and friendly names
                       // joined by a bar, as in "C:\a\b.jpg|b.jpg".
                       Process consoleProcess = new System.Diagnostics.Process();
                       ProcessStartInfo startInfo = new ProcessStartInfo();
                       startInfo.FileName = FENLEVIA.Global.Global.ConsolePath;
                       
                       startInfo.Arguments= "\"" + info + "\"";
                       startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                       consoleProcess.StartInfo = startInfo;
                       consoleProcess.EnableRaisingEvents = true;

                       // The process runs hidden and is not waited on; Dispose only releases the
                       // handle, so the record delete below goes ahead while it runs.
                       consoleProcess.Start();
                       consoleProcess.Dispose();
                   }


                   try
                   {
                       bf.DeleteBinFile();
                   }
                   catch 
                   {
                       throw;
                   }

                   // Removing the matching row keeps the worker from showing it again and keeps
                   // _currentIndex in step.
                   SyncCollection(id);
               }
           }
           catch (Exception ex)
           {
               throw ex;
           }
          
       }

       /// <summary>
       /// Counts checked thumbnails still in _duplicates; entries moved to _deleteList are not
       /// counted, so right after ConstructDeleteList it reads 0.
       /// </summary>
       public int DeleteCount
       {
           get
           {
               int count = 0;
               for (int i = 0; i < _duplicates.Count; i++)
               {
                   if (_duplicates[i]._check.IsChecked.Value)
                   {
                       count++;
                   }
               }
               return count;
           }
       }

       /// <summary>
       /// Set for the length of DeleteImages and cleared when it ends, even after an error.
       /// </summary>
       public bool IsDeleting
       {
           get
           {
               return _isDeleting;
           }
           set
           {
               _isDeleting = value;
           }
       }

       /// <summary>
       /// Thumbnails shown and not queued for deletion.
       /// </summary>
       public int DuplicateCount
       {
           get
           {
               return _duplicates.Count;
           }
       }

       public bool IsAdding
       {
           get
           {
               return _isAdding;
           }
           set
           {
               _isAdding = value;
           }
       }

       /// <summary>
       /// Read by the worker only at the start of each pass of its outer loop.
       /// </summary>
       public bool ThreadRun
       {
           get
           {
               return _threadRun;
           }
           set
           {
               _threadRun = value;
           }
       }
       
    }
}
