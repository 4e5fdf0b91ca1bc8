/*
 * Finds duplicate images on a worker thread. For each primary bin file it fetches a set of
 * candidate files, compares each one through an ImageComparer and records every match as a
 * BinFileDuplicate. The run waits until CanStart is true and then works in passes. A BotSession
 * holds its place, saved after every primary, so a later run resumes from the last processed id.
 * Progress counts, current file names, activity text and duplicates are reported through events
 * raised on the worker thread. When the run ends, the session is closed, Stopped is raised and the
 * engine stops itself.
 */
using System;
using FENLEVIA.BusinessObjects;
using System.IO;
using System.Threading;
using System.Security;

namespace FENLEVIA.Engines
{
    /// <Summary>
    /// This is the compare engine that compares photos.
    /// </Summary>
    public class CompareEngine
    {
        /// <summary>
        /// Created by CompareStart and cleared by Stop; Pause and Resume act on whatever thread it
        /// holds.
        /// </summary>
        Thread _worker;
        BotSession _session;
        bool _canCloseSession = false;
        /// <summary>
        /// Zeroed at the start of every pass and otherwise changed only through NewFilesFound, so
        /// another pass runs only if a caller sets it during the current one.
        /// </summary>
        int _newFilesFound = 0;

        /// <summary>
        /// Loads the session GetCurrentBotSession returns. When there is none, a new one starting
        /// at bin file id 0 on level 2 is stored and then read back, so _session is the
        /// collection's copy rather than the object built here.
        /// </summary>
        public CompareEngine()
        {
            BotSessionCollection coll = new BotSessionCollection();
            _session = coll.GetCurrentBotSession();

            if (_session == null)
            {
                _session = new BotSession();
                _session.CurrentBinFileId = 0;
                _session.CurrentLevelId = 2;
                _session.SessionDate = DateTime.Now;
                _session.SessionMaxLevelId = 2; // PrimaryImageLevel;
                _session.SessionCompleted = false;
                _session.AddBotSession();

                _session = coll.GetCurrentBotSession();
            }
        }

        private void CompareImages()
        {
            // do not allow this to run at Program Startup to slow things down.
            while (!_canStart)
            {
                // Polls once a second; another thread must set CanStart to true or the worker
                // waits here indefinitely.
                Thread.Sleep(1000);
            }

            try
            {
                // A session already marked completed is replaced by whatever GetCurrentBotSession
                // now returns, or by a new one created the same way as in the constructor.
                if (_session.SessionCompleted)
                {
                    BotSessionCollection coll = new BotSessionCollection();
                    _session = coll.GetCurrentBotSession();

                    // beginning a new session
                    if (_session == null)
                    {
                        _session = new BotSession();
                        _session.CurrentBinFileId = 0;
                        _session.CurrentLevelId = 2;
                        _session.SessionDate = DateTime.Now;
                        _session.SessionMaxLevelId = 2; // PrimaryImageLevel;
                        _session.SessionCompleted = false;
                        _session.AddBotSession();

                        _session = coll.GetCurrentBotSession();
                    }


                }
                do
                {
                    // Reset before the pass, so only a NewFilesFound write made during this pass
                    // can make the loop repeat.
                    _newFilesFound = 0;
                    Thread.Sleep(500);

                    // Get Primary Files
                    _primaryFiles.GetPrimaryBinFilesForComparison(_session.CurrentBinFileId);


                    // The outer progress range is the number of primaries loaded for this pass.
                    FireUpperBound(_primaryFiles.Count);
                    FireActivityChanged("Getting files");

                    // One-based count sent to CurrentCountChanged before each primary is handled.
                    int primeCounter = 1;
                    // Now for Each Primary Image, Get Matches.
                    for (int i = 0; i < _primaryFiles.Count; i++)
                    {
                        FireCurrentCount(primeCounter);
                        primeCounter += 1;

                        // Now get the images we need to compare	
                        if (File.Exists(_primaryFiles[i].PhysicalName) &&
                            _primaryFiles[i].Ignore == false)
                        {
                            // Display messages use the form "physical;friendly", so subscribers
                            // split on the semicolon.
                            FirePrimaryChanged((_primaryFiles[i].PhysicalName + ";" +
                                (_primaryFiles[i].FriendlyName)));


                            _comparer.PrimaryImagePath = _primaryFiles[i].PhysicalName;

                            BinFileCollection comparisonFiles = new BinFileCollection();
                            // Passes the primary's id, level, dimensions and colour values; the
                            // result may contain the primary itself, which the inner loop checks
                            // for.
                            comparisonFiles.GetBinFilesForComparison(_primaryFiles[i].BinFileId, _primaryFiles[i].LevelId,
                                _primaryFiles[i].Width, _primaryFiles[i].Height, _primaryFiles[i].R,
                                _primaryFiles[i].B, _primaryFiles[i].G);

                            FireActivityChanged("Comparing");
                            FireCompareUpperBound(comparisonFiles.Count);

                            // With no candidates, the compare display is set to the primary itself
                            // so it does not keep showing an earlier file.
                            if (comparisonFiles.Count == 0)
                            {
                                FireCompareChanged((_primaryFiles[i].PhysicalName + ";" + _primaryFiles[i].FriendlyName));
                            }

                            for (int m = 0; m < comparisonFiles.Count; m++)
                            {
                                // Skip the primary file itself
                                if (comparisonFiles[m].BinFileId == _primaryFiles[i].BinFileId)
                                {
                                    // Even the skipped self-match advances the inner counter, so
                                    // the reported count still reaches comparisonFiles.Count.
                                    Thread.Sleep(10);
                                    FireCompareCurrentCount(m + 1); // report 1 based count
                                }
                                else
                                {
                                    Thread.Sleep(10);
                                    FireCompareCurrentCount(m + 1); // report 1 based count

                                    // Because of R And B and G we no longer know whether this file is 
                                    // Actually on the disk.
                                    if (File.Exists(comparisonFiles[m].PhysicalName))
                                    {
                                        FireCompareChanged((comparisonFiles[m].PhysicalName + ";" +
                                            (comparisonFiles[m].FriendlyName)));

                                        _comparer.CompareImagePath = comparisonFiles[m].PhysicalName;

                                        // A pair counts as duplicate only if both CompareImages
                                        // and Transform return true; Transform runs only after
                                        // CompareImages succeeds.
                                        bool same = _comparer.CompareImages();

                                        if (same)
                                        {
                                            same = _comparer.Transform();
                                        }
                                        if (same == false)
                                        {
                                            FireActivityChanged("No duplicate");
                                        }
                                        else
                                        {
                                            FireActivityChanged("Duplicate found...");
                                            // The outer counter is advanced here as well as at the
                                            // top of the loop, so it can run past the upper bound
                                            // sent for this pass.
                                            FireCurrentCount(primeCounter);
                                            primeCounter += 1;

                                            // Looks the duplicate up in the primary list. For
                                            // example, with primaries 5, 8 and 12, where 12
                                            // matches 5, entry 12 is marked Ignore and later
                                            // skipped by the check above. If the duplicate is not
                                            // among the primaries, nothing is recorded.
                                            for (int n = 0; n < _primaryFiles.Count; n++)
                                            {
                                                if (_primaryFiles[n].BinFileId ==
                                                    comparisonFiles[m].BinFileId)
                                                {
                                                    _primaryFiles[n].Ignore = true;
                                                    _primaryFiles[n].IgnoreBinFile();

                                                    // Save the duplicate
                                                    BinFileDuplicate dup = new BinFileDuplicate();
                                                    dup.BinFileId = _primaryFiles[i].BinFileId;
                                                    dup.DuplicateId = comparisonFiles[m].BinFileId;
                                                    dup.SessionId = 0;
                                                    dup.LevelId = 2;
                                                    dup.BinActionDate = DateTime.Now;
                                                    dup.BinActionId = 4;
                                                    dup.AddBinFileDuplicate();

                                                    try
                                                    {
                                                        // DuplicateFound is raised only when it has
                                                        // subscribers, so Global.Duplicate is set either way.
                                                        if (DuplicateFound != null)
                                                        {
                                                            DuplicateFound(dup.BinFileId, dup.DuplicateId);
                                                        }
                                                        FENLEVIA.Global.Global.Duplicate = dup.BinFileId.ToString()
                                                            + ";" + dup.DuplicateId.ToString();
                                                    }
                                                    catch
                                                    {
                                                        // no-op
                                                    }
                                                    // Stops at the first primary with that id, so one
                                                    // duplicate record is written per match.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }

                        // Whether we have compared or not lets move on so
                        // should a failure occur in any way we can restart.
                        _session.CurrentBinFileId = _primaryFiles[i].BinFileId;
                        // If the run ends after primary 8, the next run passes 8 to
                        // GetPrimaryBinFilesForComparison.
                        _session.SaveBotSessionProgress();
                    }
                }
                while (_newFilesFound > 0);	// whether we compare at any level we either process ALL 
                // OR The user selects stop.
            }
            catch (IOException)
            {
                // These three exception types end the run quietly through the finally block. Any
                // other exception still runs the finally block and then leaves the thread.
                ;
            }
            catch (SecurityException)
            {
                ;
            }
            catch (UnauthorizedAccessException)
            {
                ;
            }
            finally
            {

                try
                {
                    // Stopped is invoked without a null check, so a missing subscriber lands in
                    // the catch. If CloseBotSession throws, Stopped is not raised.
                    _session.CloseBotSession();
                    Stopped();
                }
                catch
                {
                    // no-op
                }
                // Runs on the worker thread itself and resets CanStart, so a later CompareStart
                // waits again until CanStart is set.
                Stop();
            }
        }

        #region Exposed Properties

        private bool _canStart = false;
        /// <summary>
        /// Releases the waiting loop in CompareImages when set to true; Stop sets it back to false.
        /// </summary>
        public bool CanStart
        {
            get { return _canStart; }
            set { _canStart = value; }
        }

        /// <summary>
        /// The worker zeroes this before every pass; setting it above zero during a pass makes the
        /// do-while loop load primaries again.
        /// </summary>
        public int NewFilesFound
        {
            get { return _newFilesFound; }
            set { _newFilesFound = value; }
        }

        public bool CanCloseSession
        {
            get { return _canCloseSession; }
            set { _canCloseSession = value; }
        }

        #endregion

        #region Event Firing / Dequeuing

        UserPreferenceCollection _preference = new UserPreferenceCollection();
        BinFileCollection _primaryFiles = new BinFileCollection();
        ImageComparer _comparer = new ImageComparer();

        #region Event Handling

        #region Primary Files Changed

        public delegate void PrimaryImageHandler(string path);
        public event PrimaryImageHandler PrimaryImageChanged;
        /// <summary>
        /// Invokes the event with no null check inside a catch-all. With no subscribers the
        /// resulting exception is swallowed, and a throwing handler prevents later handlers in the
        /// list from running. All Fire helpers below follow this pattern.
        /// </summary>
        private void FirePrimaryChanged(string path)
        {
            try
            {
                PrimaryImageChanged(path);
            }
            catch
            {
                // no-op
            }
        }

        #endregion

        #region CurrentImageChanged

        public delegate void CompareImageHandler(string path);
        public event CompareImageHandler CompareImageChanged;
        /// <summary>
        /// Receives the same "physical;friendly" string format as the primary display.
        /// </summary>
        private void FireCompareChanged(string path)
        {
            try
            {
                CompareImageChanged(path);
            }
            catch
            {
                // no-op
            }
        }

        #endregion

        #region Stop

        public delegate void StopHandler();
        /// <summary>
        /// Raised directly from the finally block of CompareImages, on the worker thread, once the
        /// session has been closed.
        /// </summary>
        public event StopHandler Stopped;

        #endregion

        #region Upper count of photos found

        public delegate void UpperBoundCountHandler(int count);
        public event UpperBoundCountHandler UpperBoundCountChanged;
        /// <summary>
        /// Sent once per pass with the number of primaries loaded.
        /// </summary>
        private void FireUpperBound(int count)
        {
            try
            {
                UpperBoundCountChanged(count);
            }
            catch
            {
                // no-op
            }
        }

        #endregion

        #region Current count of photos found

        public delegate void CurrentCountHandler(int count);
        public event CurrentCountHandler CurrentCountChanged;
        /// <summary>
        /// Receives the one-based primary counter, including the extra advances made when
        /// duplicates are found.
        /// </summary>
        private void FireCurrentCount(int count)
        {
            try
            {
                CurrentCountChanged(count);
            }
            catch
            {
                // no-op
            }
        }

        #endregion

        #region Upper count of inner loop photos found

        public delegate void CompareUpperBoundCountHandler(int count);
        public event CompareUpperBoundCountHandler CompareUpperBoundCountChanged;
        /// <summary>
        /// Sent per primary with the candidate count, before any inner comparisons are reported.
        /// </summary>
        private void FireCompareUpperBound(int count)
        {
            try
            {
                CompareUpperBoundCountChanged(count);
            }
            catch
            {
                // no-op
            }
        }

        #endregion

        #region Current count of inner loop photos found

        public delegate void CompareCurrentCountHandler(int count);
        public event CompareCurrentCountHandler CompareCurrentCountChanged;
        /// <summary>
        /// Receives the one-based candidate index, including the primary's own entry.
        /// </summary>
        private void FireCompareCurrentCount(int count)
        {
            try
            {
                CompareCurrentCountChanged(count);
            }
            catch
            {
                // no-op
            }
        }

        #endregion

        #region Change current activity

        public delegate void ActivityHandler(string activity);
        public event ActivityHandler ActivityChanged;
        /// <summary>
        /// Receives short status texts such as "Getting files", "Comparing" and the per-pair
        /// result.
        /// </summary>
        private void FireActivityChanged(string activity)
        {
            try
            {
                ActivityChanged(activity);
            }
            catch
            {
                // no-op
            }
        }

        #endregion

        #region Duplicate Found

        public delegate void DuplicateHandler(int binFileId, int duplicateId);
        /// <summary>
        /// Arguments are the primary's id and then the duplicate's id, matching the fields of the
        /// saved BinFileDuplicate. Unlike the Fire helpers, the call site checks for subscribers.
        /// </summary>
        public event DuplicateHandler DuplicateFound;

        #endregion

        #endregion

        #endregion

        #region Exposed Methods

        /// <summary>
        /// Each call creates a new thread and replaces the reference in _worker. Any failure while
        /// starting the thread is swallowed.
        /// </summary>
        public void CompareStart()
        {
            try
            {
                this._worker = new Thread(new ThreadStart(this.CompareImages));
                // Apartment state can only be set before Start, so this order is required.
                _worker.SetApartmentState(ApartmentState.STA);
                _worker.Start();
            }
            catch
            {
                // no-op
            }
        }

        /// <summary>
        /// Clears CanStart first, then aborts the worker; errors from aborting are ignored.
        /// </summary>
        public void Stop()
        {
            _canStart = false;
            if (this._worker != null)
            {
                try
                {
                    this._worker.Abort();
                    this._worker = null;
                }
                catch
                {
                    // then just ignore it
                }
            }
        }

        public void Pause()
        {
            try
            {
                // If no worker exists, the resulting exception is swallowed, so Pause before
                // CompareStart or after Stop does nothing.
                this._worker.Suspend();
            }
            catch
            {
                // no-op
            }
        }

        public void Resume()
        {
            try
            {
                // Has no effect, through the same swallowed exception, when there is no worker or
                // it was not suspended.
                this._worker.Resume();
            }
            catch
            {
                // no-op
            }
        }

        #endregion
    }
}
