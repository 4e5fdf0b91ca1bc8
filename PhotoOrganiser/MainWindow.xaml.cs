using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Threading;
using FENLEVIA.Global;
using FENLEVIA.Dialogs;
using FENLEVIA.Engines;
using FENLEVIA.BusinessObjects;

namespace PhotoOrganiser
{
    //INFO - Class object to represent the MainWindow
    public partial class MainWindow : Window
    {
        //INFO - Declare events
        internal delegate void PleaseCloseHandler();
        internal event PleaseCloseHandler PleaseClose;

        //INFO - Declare private attributes
        private int _duplicateCount;
        private string _currentActivity;
        private bool _ctrlPressed;
        private bool _allSelected;
        private bool _isPaused;
        private NotifyIcon _sysTray = new NotifyIcon();
        private int _pbCurrent;
        private object _lockObject = new object();

        private IndexEngine _indexEngine = new IndexEngine();
        private CompareEngine _compareEngine = new CompareEngine();
        private ResourceMonitorEngine _ramEngine = new ResourceMonitorEngine();

        private BinBot.CogsDisplay _cd = new BinBot.CogsDisplay();
        private BinBot.ProgressBar _pb = new BinBot.ProgressBar();

        private BinBot.ResourceIndicator _ri = new BinBot.ResourceIndicator();
        /// <summary>
        /// 1 is the starting gauge value until the monitor first reports usage.
        /// </summary>
        private double _currentResource = 1;

        private WindowState _state = WindowState.Maximized;
        private BackgroundWorker _deleteWorker = new BackgroundWorker();

        //INFO - Prepare forms
        public MainWindow()
        {
            //declare private variables
            Icon ic = null;
            MPMessageBox me = null;

            //initialize components
            try
            {
                InitializeComponent();
                
                // ReportProgress throws unless this is set, and the delete progress updates rely
                // on it.
                _deleteWorker.WorkerReportsProgress = true;
                
                //initialize system tray icon
                _sysTray.Visible = false;
                ic = new Icon("Icon.ico");
                _sysTray.Icon = ic;
                
                // Handlers are wired after InitializeComponent because they attach to named XAML
                // elements, which are null before it runs.
                SetEventHandlers();

                //INFO - Order the control's children so that they are displayed correctly
                System.Windows.Controls.Panel.SetZIndex(_compareEngineDisplay, 2000);
                _compareEngineDisplay.ZLevel = 2000;

                System.Windows.Controls.Panel.SetZIndex(_indexDisplay, 3000);
                _indexDisplay.ZLevel = 3000;

                System.Windows.Controls.Panel.SetZIndex(_configurerDisplay, 4000);
                _configurerDisplay.ZLevel = 4000;

                System.Windows.Controls.Panel.SetZIndex(_toolBar, 5000);
                _toolBar.ZLevel = 5000;

                Global.MaxZLevel = 5000;

                // The duplicate list sits at z-index 0, so the overlay canvases in the same grid
                // row are drawn over it.
                System.Windows.Controls.Panel.SetZIndex(_dock, 0);

                _compareEngineDisplay.Activity = "Waiting for Index Engine...";
                _currentActivity = "Waiting for configuration...";
                // Called from the UI thread, Invoke runs the update immediately, so the status bar
                // shows the waiting text from the start.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { UpdateActivity(); }));

                _ramEngine.Start();

                ((System.Windows.Controls.Primitives.StatusBarItem)_status.Items[5]).Content = _ri;
                ((System.Windows.Controls.Primitives.StatusBarItem)_status.Items[6]).Content = _cd;
                ((System.Windows.Controls.Primitives.StatusBarItem)_status.Items[7]).Content = _pb;
                _cd.Visibility = Visibility.Hidden;
                _pb.Visibility = Visibility.Hidden;

                // The worker's handlers are attached once here. Each RunWorkerAsync reuses them.
                InitializeBackgroundWorker();
            }
            catch (Exception ex)
            {
                me = new MPMessageBox();
                me.MakeOneButtonOk();
                me.Caption = "Unexpected Condition";
                me.Message = ex.Message + "---" + ex.StackTrace;
                me.ShowDialog();
            }
        }

        //INFO - Event (signals completion of deleting works)
        private void _deleteWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //declare private variables
            MPMessageBox me = null;
            MPMessageBox me2 = null;

            //return mouse cursor to normal
            Mouse.OverrideCursor = null;

            _currentActivity = "Done...";
            UpdateActivity();
            // Deleting is cleared before any result dialog, so Delete works again while the
            // dialogs are open.
            _deduplicator.IsDeleting = false;

            _cd.Stop();
            _cd.Visibility = Visibility.Hidden;
            _pb.Visibility = Visibility.Hidden;

            //check for warning
            if (e.Error != null)
            {
                me = new MPMessageBox();
                me.Caption = "Unexpected Condition";
                me.Message = e.Error.Message;
                me.MakeOneButtonOk();
                me.Topmost = true;
                me.ShowDialog();
            }

            //check to see if all the work is done...
            if (_deduplicator.DuplicateCount == 0)
            {
                me2 = new MPMessageBox();

                me2.MakeOneButtonOk();
                me2.Caption = "No more duplicates";
                me2.Message = "All the duplicate images in the assigned area had been removed. Please click the Continue button to close.";
                me2.Topmost = true;
                me2.ShowDialog();

                try
                {
                    // The same close request is raised once all duplicates are gone. A missing
                    // subscriber is absorbed by the empty catch.
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { PleaseClose(); }));
                }
                catch
                { }
            }
        }

        //INFO - Event (signals progress in deleting files)
        private void _deleteWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            //declare private variables
            BinBot.DuplicateThumbnail dt;

            // ProgressPercentage is not a percentage here. It is used as an index into the
            // Deduplicator's duplicates, so the bar's position comes from counting reports in
            // _pbCurrent.
            _pbCurrent++;
            _pb.CurrentValue = _pbCurrent;

            //get the current duplicate image...
            dt = _deduplicator.GetDuplicateAtIndex(e.ProgressPercentage);

            //...which must also exist in the Deduplicator panel...
            try
            {
                // BeginInvoke queues the removal instead of waiting on it. The count read just
                // after may still include this thumbnail.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action<BinBot.DuplicateThumbnail>(_deduplicator.RemoveFromPanel), dt);
            }
            catch
            {
            }

            //update the duplicate image count and text in status bar
            _duplicateCount = _deduplicator.DuplicateCount;
            UpdateDuplicateCount();
        }

        //INFO - Event (starts work in deleting required files)
        private void _deleteWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // IsDeleting is set from the worker thread and reset in RunWorkerCompleted, so it
            // spans the whole delete run.
            _deduplicator.IsDeleting = true;
            //get a reference to the background worker
            BackgroundWorker bw = sender as BackgroundWorker;

            _deduplicator.DeleteImages(bw, e);
        }

        //INFO - Event (handles setting of visible reference by user)
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            //minimize to system tray
            if (((MainWindow)sender).WindowState == WindowState.Minimized)
            {
                // The window leaves the taskbar while the tray icon is shown, so the tray icon is
                // the only way back. Clicking it reverses both settings.
                this.ShowInTaskbar = false;
                _sysTray.Visible = true;

                try
                {
                    MPMessageBox me = new MPMessageBox();

                    me.MakeOneButtonOk();
                    me.Caption = "Photo De-duplicator is still working";
                    me.Message = "Photo De-duplicator has been reduced to the system tray to preserve resources. You can restore Photo De-duplicator by clicking on the IxreZa icon in the system tray.";
                    me.Topmost = true;

                    me.ShowDialog();
                }
                catch
                {
                }
            }
            else
            {
                // Only non-minimised states are remembered, so restoring from the tray returns to
                // the last maximised or normal state. The initial Maximized value matches the
                // XAML.
                _state = ((MainWindow)sender).WindowState;
            }
        }

        //INFO - Event (handles returning app to full view)
        private void _sysTray_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _sysTray.Visible = false;
            this.ShowInTaskbar = true;
            // Restoring the state raises StateChanged again. Because it is not Minimized, that
            // handler just records it.
            this.WindowState = _state;
        }

        //INFO - Event (triggers when the Delete key is pressed)
        private void MainWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //check the trigger key event
            if (e.Key == Key.Delete)
            {
                //reset the control modifier key
                _ctrlPressed = false;

                //don't continue if comparison engine is busy
                if (_deduplicator.IsAdding)
                {
                    MPMessageBox me = new MPMessageBox();

                    me.MakeOneButtonOk();
                    me.Caption = "System still processing...";
                    me.Message = "Please wait until the comparison process had completed.";
                    me.Topmost = true;

                    me.ShowDialog();
                    me = null;

                    return;
                }

                //don't continue if deleting engine is busy (IsDeleting is set only once DoWork runs)
                if (_deduplicator.IsDeleting || _deleteWorker.IsBusy)
                {
                    MPMessageBox me = new MPMessageBox();

                    me.MakeOneButtonOk();
                    me.Caption = "System still processing...";
                    me.Message = "The application is still dealing with your previous delete instruction. This may still take a while. Please wait, and try again when the application had completed the current task.";
                    me.Topmost = true;

                    me.ShowDialog();
                    me = null;

                    return;
                }

                //tell Deduplicator that we are now ready to do some work
                this._deduplicator.ClearDownDeleteList();

                //add some charm by confirming how many images we are about to delete (only if any)
                int deleteCount = _deduplicator.DeleteCount;
                if(deleteCount > 0)
                {
                    MPMessageBox me = new MPMessageBox();
                    me.Caption = "Confirmation Required";

                    // The singular wording is used only when exactly one image is selected.
                    if (deleteCount > 1)
                        me.Message = "You are about to permanently remove " + deleteCount.ToString() + " images from your PC. Are you sure? Click 'OK' to continue.";
                    else
                        me.Message = "You are about to permanently remove " + deleteCount.ToString() + " image from your PC. Are you sure? Click 'OK' to continue.";

                    me.ShowDialog();
                    MessageBoxResult mr = me.MessageResult;
                    // Only an explicit Cancel aborts. Any other result from the confirmation box
                    // carries on to the delete.
                    if (mr == MessageBoxResult.Cancel)
                    {
                        // IsDeleting is reset on cancel. It was not set earlier in this handler,
                        // so this only confirms its idle value.
                        _deduplicator.IsDeleting = false;
                        return;
                    }
                }
                

                //only allow files to be deleted if we are not in trial mode
                if (Global.EvaluateRegistrationCode() == false)
                {
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.AppStarting;

                    RegisterDialog rd = new RegisterDialog();
                    rd.TitleText = "MP Photo De-duplicator";
                    rd.SubTitleText = "Registering full version.";

                    Mouse.OverrideCursor = null;

                    rd.ShowDialog();
                }

                //make system busy
                Mouse.OverrideCursor = System.Windows.Input.Cursors.AppStarting;

                _currentActivity = "Deleting duplicate images...";
                UpdateActivity();

                _cd.Visibility = Visibility.Visible;
                // The bar's upper bound is the confirmed count, and each progress report adds one
                // to a count that starts again at 0. With 4 images selected, the bar fills after 4
                // reports.
                _pbCurrent = 0;
                _pb.UpperBound = deleteCount;
                _cd.Start();
                _pb.Visibility = Visibility.Visible;

                // The delete list is built on the UI thread and finished before the worker starts,
                // because Invoke waits for it. DoWork therefore always sees a complete list.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { _deduplicator.ConstructDeleteList(); }));

                // RunWorkerAsync throws if the worker is already running. The IsDeleting and IsBusy
                // check above is what keeps a second Delete key press from reaching this line.
                this._deleteWorker.RunWorkerAsync();
                return;
            }

            //check for control key
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                // The flag is set on key down and is cleared only by a following Delete or A, so
                // Ctrl+A is detected across two KeyDown events while Ctrl is still held.
                _ctrlPressed = true;
                return;
            }

            //only allow select all/deselect if we are in full version
            if (e.Key == Key.A && _ctrlPressed && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                _ctrlPressed = false;

                if (Global.EvaluateRegistrationCode() == false)
                {
                    MPMessageBox me = new MPMessageBox();
                    me.MakeOneButtonOk();
                    me.Caption = "Trial Version";
                    me.Message = "Please register your copy for only £5.99 to enable this functionality.";
                    me.Topmost = true;
                    me.ShowDialog();

                    return;
                }

                // Ctrl+A toggles. The first press selects all, the next deselects, and
                // _allSelected tracks which one comes next.
                if (!_allSelected)
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { _deduplicator.SelectAll(); }));
                    _allSelected = true;
                    return;
                }
                else
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { _deduplicator.DeselectAll(); }));
                    _allSelected = false;
                    return;
                }
            }
        }

        //INFO - Event (closes the app when signalled to)
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _sysTray.Visible = false;
            // The icon is hidden, then it and its Icon are disposed before the reference is
            // dropped, so it does not stay in the tray after the window closes.
            _sysTray.Icon.Dispose();
            _sysTray.Dispose();
            _sysTray = null;

            //stop theads
            _ramEngine.Stop();
            _indexEngine.Stop();
            _indexDisplay.Stop();
            _compareEngine.Stop();
            _compareEngineDisplay.Stop();
            _deduplicator.Stop();
        }

        //INFO - Event (calls Start method causing interface to draw itself)
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //start draw cycle
            _deduplicator.Start();
        }

        //INFO - Event (when informed of pertinent activity)
        private void _deduplicator_ActivityChanged(string activity)
        {
            _currentActivity = activity;
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { UpdateActivity(); }));
        }

        //INFO - Event (handles the DeletedFile event)
        private void _deduplicator_DeletedFile()
        {
            //no longer used in this release
        }

        //INFO - Event (occurs when a new duplicate is found)
        private void _deduplicator_DuplicateAdded(int count)
        {
            try
            {
                //set count and update UI
                _duplicateCount = count;
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { UpdateDuplicateCount(); }));
            }
            catch
            {
            }
        }

        //INFO - Event (occurs when system resource use is changed)
        private void _ramEngine_ResourceUseChanged(double d)
        {
            _currentResource = d;

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { UpdateResource(); }));
        }

        //INFO - Event (occurs when system resource use no longer exceeds safety threshold)
        private void _ramEngine_ResumeThreads()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { ResumeThreads(); }));
        }

        //INFO - Event (occurs when system resources exceeds safety threshold)
        private void _ramEngine_PauseThreads()
        {
            // Threads are paused before the low-memory box is shown. Invoke waits for each call,
            // so the modal box holds this monitor thread until it is dismissed.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { PauseThreads(); }));
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { ShowResourceBox(); }));
        }

        //INFO - Event (occurs when a new match was found)
        private void _compareEngine_DuplicateFound(int binFileId, int duplicateId)
        {
            //unused in this release at present
        }

        //INFO - Event (occurs when index engine is updated...)
        private void _compareEngine_CompareCurrentCountChanged(int count)
        {
            //...create a UI update call and pass the new CurrentCount
            _compareEngineDisplay.CompareProgress = count;
        }

        //INFO - Event (occurs when Comparer needs to know what the new total is)
        private void _compareEngine_CompareUpperBoundCountChanged(int count)
        {
            //...create a UI update call and pass the new total that needs to be accounted for
            _compareEngineDisplay.CompareUpperBound = count;
        }

        //INFO - Event (occurs when the activity message changes)
        private void _compareEngine_ActivityChanged(string activity)
        {
            _compareEngineDisplay.Activity = activity;
        }

        //INFO - Event (occurs when the current count is changed, so that the UI knows where to draw the progress bar)
        private void _compareEngine_CurrentCountChanged(int count)
        {
            _compareEngineDisplay.Progress = count;
        }

        //INFO - Event (asks the UI to update after the upper bound value has changed)
        private void _compareEngine_UpperBoundCountChanged(int count)
        {
            // A new upper bound means comparison work is underway, so deletes are blocked through
            // IsAdding until the Stopped handler clears it.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { DeactivateDeletes(); }));
            _compareEngineDisplay.UpperBound = count;
        }

        //INFO - Event (processes anything that needs doing when the comparer stops)
        private void _compareEngine_Stopped()
        {
            //declare private variables
            MPMessageBox me;
            WarningDialog wd;

            try
            {
                //stop spinning wheels
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { _compareEngineDisplay.Stop(); }));

                //update activity in status bar
                _currentActivity = "Comparison completed...";

                // Deletes are re-enabled before the result dialogs appear, so the user can act as
                // soon as comparison ends.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { ActivateDeletes(); }));
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { UpdateActivity(); }));

                // This handler runs off the UI thread (UI work goes through Dispatcher.Invoke), so
                // this sleep and the one at the end delay the comparer's thread, not the window.
                if(_deduplicator.DuplicateCount == 0)
                    System.Threading.Thread.Sleep(3000);

                // DuplicateCount is read again after the pause, so a late duplicate still leads to
                // the warning dialog instead of the close prompt.
                if (_deduplicator.DuplicateCount > 0)
                {
                    wd = new WarningDialog();
                    wd.TitleText = "Comparison completed...";
                    wd.SubTitleText = "Please read this notice carefully";
                    wd.ShowActivated = true;
                    wd.ShowDialog();  
                }
                else
                {
                    me = new MPMessageBox();

                    me.MakeOneButtonOk();
                    me.Caption = "No Duplicate Images";
                    me.Message = "There were no duplicate images found in the folders specified. Please remember to run De-duplicator on a regular basis to ensure that it stays that way. Please click the Continue button to close.";

                    me.ShowDialog();

                    try
                    {
                        // If nothing subscribes to PleaseClose, invoking it throws. The empty
                        // catch absorbs that, so the handler carries on to the final Stop.
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { PleaseClose(); }));
                    }
                    catch
                    { }
                }
            }
            catch
            {
                //just so we dont crash out
            }

            //tidy up...
            System.Threading.Thread.Sleep(2000);
            // The Deduplicator is stopped on every path, including after an exception caught
            // above.
            _deduplicator.Stop();
        }

        //INFO - Event (occurs when next Compare image is needed)
        private void _compareEngine_CompareImageChanged(string path)
        {
            _compareEngineDisplay.CompareImagePath = path;
        }

        //INFO - Event (occurs when next primary image is needed)
        private void _compareEngine_PrimaryImageChanged(string path)
        {
            _compareEngineDisplay.PrimaryImagePath = path;
        }

        //INFO - Event (starts real processing when told to do so)
        private void _configurerDisplay_StartProcessing()
        {
            //declare necessary attributes
            _indexDisplay.SessionStarted = DateTime.Now;

            _currentActivity = "Indexing images at location...";
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { UpdateActivity(); }));

            //index and compare in parallel
            _indexEngine.CrawlStart();
            _indexDisplay.Start();

            // Comparison is started alongside indexing. CanStart is set only when the indexer
            // reports Stopped, which is the signal to work on the indexed files.
            _compareEngine.CompareStart();
            _compareEngineDisplay.Start();

            //aesthetically engaging touch
            _indexDisplay._nextButton_MouseDown(null, null);
        }

        //INFO - Event (changes value that has been pushed as the next file that needs workinf on, to the index display)
        private void _indexer_CurrentPicture(string path)
        {
            _indexDisplay.CurrentPicture = path;
        }

        //INFO - Event (changes the value that was most recently updated to Global)
        private void _indexer_CurrentFolderCount(int currentFolderCount)
        {
            Global.CurrentFolderCount = currentFolderCount;
        }

        //INFO - Event (updates total folder count - different because of retrospective searching)
        private void _indexer_FolderCount(int folderCount)
        {
            Global.FolderCount = folderCount;
        }

        //INFO - Event (stops spinning wheels, signals comparison work to commence)
        private void _indexer_Stopped()
        {
            //stop spinning wheels
            _indexDisplay.Stop();

            //request that the compare engine begins working from the new set of specs
            _currentActivity = "Comparing images...";
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { UpdateActivity(); }));
            // The activity text is set before CanStart, so the status bar already reads "Comparing
            // images..." when the comparer begins.
            _compareEngine.CanStart = true;
        }

        //INFO - Event (updates count of new files just found)
        private void _indexer_NewFileCount(int fileCount)
        {
            Global.NewFilesFound = fileCount;
            _compareEngine.NewFilesFound = fileCount;
        }

        //INFO - Event (updates total count of all files recorded in Index engine's output)
        private void _indexer_FileCount(int fileCount)
        {
            Global.FilesFound = fileCount;
        }

        //INFO - Event (handles directory name being different to the last one that was passed through)
        private void _indexer_DirectoryName(string directoryName)
        {
            Global.CurrentFolder = directoryName;
        }

        //INFO - Event (updates index display with change to static UpperBound value)
        private void Global_UpperBoundChanged()
        {
            _indexDisplay.UpperBound = Global.FolderCount;
        }

        //INFO - Event (progresses index display if Global is changed)
        private void Global_ProgressChanged()
        {
            _indexDisplay.Progress = Global.CurrentFolderCount;
        }

        //INFO - Event (updates the various onscreen counters for human interpretation when the value is changed)
        private void Global_IndexValueChanged()
        {
            // Index events can arrive from more than one source, so the three display updates are
            // made together under one lock.
            lock (_lockObject)
            {
                if (Global.CurrentFolder != null)
                    _indexDisplay.CurrentFolder = Global.CurrentFolder;
                // int.MinValue is treated as "no value yet". Only real counts are pushed to the
                // display.
                if (Global.FilesFound > int.MinValue)
                    _indexDisplay.FileCount = Global.FilesFound;
                if (Global.NewFilesFound > int.MinValue)
                    _indexDisplay.NewFileCount = Global.NewFilesFound;
            }
        }

        //INFO - culls method (indictes that the application is IO busy)
        private void DeactivateDeletes()
        {
            _deduplicator.IsAdding = true;
        }

        //INFO - culls method (indicates that the application is no longer IO busy)
        private void ActivateDeletes()
        {
            _deduplicator.IsAdding = false;
        }

        //INFO - culls method (evaluates the registration code in Global and uses it)
        private bool CheckRegistrationKey()
        {
            bool retVal = false;

            try
            {
                UserPreferenceCollection userPref = new UserPreferenceCollection();
                userPref.GetUserPreferenceByKey("RegistrationCode");

                if (userPref.Count > 0)
                {
                    string registrationKey = userPref[0].UserPreferenceValue;
                    // A stored value equal to the key name itself, or empty, counts as no
                    // registration code, and false is returned.
                    if (registrationKey != "RegistrationCode" && registrationKey.Length > 0)
                    {
                        // Global.RegistrationCode is set before EvaluateRegistrationCode is
                        // called, since that check reads the code from Global.
                        Global.RegistrationCode = registrationKey;

                        //Check if the code decrypts properly to a valid account
                        if (Global.EvaluateRegistrationCode() == true)
                        {
                            retVal = true;
                        }
                        else
                        {
                            retVal = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                retVal = false;
            }
            return retVal;
        }

        //INFO - culls method (changes the count in the duplicate image display)
        private void UpdateDuplicateCount()
        {
            // Any count other than 1, including 0, takes the plural wording.
            if (_duplicateCount != 1)
                ((System.Windows.Controls.Primitives.StatusBarItem)_status.Items[3]).Content = _duplicateCount.ToString() + " images so far...";
            else
                ((System.Windows.Controls.Primitives.StatusBarItem)_status.Items[3]).Content = _duplicateCount.ToString() + " image so far...";
        }

        //INFO - culls method (updates the activity shown in the status bar)
        private void UpdateActivity()
        {
            ((System.Windows.Controls.Primitives.StatusBarItem)_status.Items[1]).Content = _currentActivity;
        }


        //INFO - culls method (changes the displayed resource level gauge)
        private void UpdateResource()
        {
            _ri.CurrentValue = _currentResource;
        }

        //INFO - culls method (allows proccesses with threads to resume, and informs the GUI of the change)
        private void ResumeThreads()
        {
            // _isPaused is cleared before the components resume, and UpdateActivity then replaces
            // the "Processes paused..." text with the stored activity.
            _isPaused = false;
            _indexEngine.Resume();
            _indexDisplay.Resume();
            _compareEngine.Resume();
            _compareEngineDisplay.Resume();
            _deduplicator.Resume();

            UpdateActivity();
        }

        //INFO - culls method (forces pause of proccesses with threads)
        private void PauseThreads()
        {
            // The paused text is written straight to the status bar without touching
            // _currentActivity, so resuming restores the activity text from before the pause.
            _isPaused = true;
            _indexEngine.Pause();
            _indexDisplay.Pause();
            _compareEngine.Pause();
            _compareEngineDisplay.Pause();
            _deduplicator.Pause();

            try
            {
                ((System.Windows.Controls.Primitives.StatusBarItem)_status.Items[1]).Content = "Processes paused...";
            }
            catch
            { }
        }

        //INFO - culls method (display informative resource memory dialog)
        private void ShowResourceBox()
        {
            MPMessageBox me = new MPMessageBox();
                    
            me.MakeOneButtonOk();
            me.Caption = "System low on memory";
            me.Message = "All the processes had been paused. Free up some memory by closing unused applications or services. You could also delete some images to release memory. The processes will automatically resume again when sufficient resources had been released.";
            me.Topmost = true;
            me.ShowDialog();
        }

        //INFO - culls method (prepares the BackGroundWorker to delete file in a non-blocking thread)
        private void InitializeBackgroundWorker()
        {
            //set events
            _deleteWorker.DoWork += new DoWorkEventHandler(_deleteWorker_DoWork);
            _deleteWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_deleteWorker_RunWorkerCompleted);
            _deleteWorker.ProgressChanged += new ProgressChangedEventHandler(_deleteWorker_ProgressChanged);
        }

        //INFO - Method to encapsulate setting handlers for all events declared in this forms instance
        private void SetEventHandlers()
        {
            //handle resizing request
            StateChanged += new EventHandler(MainWindow_StateChanged);
            _sysTray.MouseClick += new System.Windows.Forms.MouseEventHandler(_sysTray_MouseClick);

            //get registration details for use
            CheckRegistrationKey();

            //hwndle De-duplicator events
            _deduplicator.DuplicateAdded += new BinBot.Deduplicator.DuplicateAddedHandler(_deduplicator_DuplicateAdded);
            _deduplicator.ActivityChanged += new BinBot.Deduplicator.ActivityChangedHandler(_deduplicator_ActivityChanged);

            //handle Global events
            Global.IndexValueChanged += new Global.IndexValueChangedHandler(Global_IndexValueChanged);
            Global.ProgressChanged += new Global.ProgressValueChangedHandler(Global_ProgressChanged);
            Global.UpperBoundChanged += new Global.UpperBoundChangedHandler(Global_UpperBoundChanged);
            Global.SessionStarted = DateTime.Now;

            //handle form events
            Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);
            Loaded += new RoutedEventHandler(MainWindow_Loaded);

            //handle Configurer events
            _configurerDisplay.Start += new BinBot.Configurer.StartHandler(_configurerDisplay_StartProcessing);

            //handle IndexEngine events
            _indexEngine.DirectoryName += new IndexEngine.DirectoryNameHandler(_indexer_DirectoryName);
            _indexEngine.FileCount += new IndexEngine.FileCountHandler(_indexer_FileCount);
            _indexEngine.NewFileCount += new IndexEngine.NewFileCountHandler(_indexer_NewFileCount);
            _indexEngine.Stopped += new IndexEngine.StopHandler(_indexer_Stopped);
            _indexEngine.FolderCount += new IndexEngine.FolderCountHandler(_indexer_FolderCount);
            _indexEngine.CurrentFolderCount += new IndexEngine.CurrentFolderCountHandler(_indexer_CurrentFolderCount);
            _indexEngine.CurrentPicture += new IndexEngine.CurrentPictureHandler(_indexer_CurrentPicture);

            //handle CompareEngine events
            _compareEngine.PrimaryImageChanged += new CompareEngine.PrimaryImageHandler(_compareEngine_PrimaryImageChanged);
            _compareEngine.CompareImageChanged += new CompareEngine.CompareImageHandler(_compareEngine_CompareImageChanged);
            _compareEngine.Stopped += new CompareEngine.StopHandler(_compareEngine_Stopped);
            _compareEngine.UpperBoundCountChanged += new CompareEngine.UpperBoundCountHandler(_compareEngine_UpperBoundCountChanged);
            _compareEngine.CurrentCountChanged += new CompareEngine.CurrentCountHandler(_compareEngine_CurrentCountChanged);
            _compareEngine.CompareUpperBoundCountChanged += new CompareEngine.CompareUpperBoundCountHandler(_compareEngine_CompareUpperBoundCountChanged);
            _compareEngine.CompareCurrentCountChanged += new CompareEngine.CompareCurrentCountHandler(_compareEngine_CompareCurrentCountChanged);
            _compareEngine.ActivityChanged += new CompareEngine.ActivityHandler(_compareEngine_ActivityChanged);
            _compareEngine.DuplicateFound += new CompareEngine.DuplicateHandler(_compareEngine_DuplicateFound);

            //handle button key press event
            this.KeyDown += new System.Windows.Input.KeyEventHandler(MainWindow_KeyDown);

            //handle delete file event
            _deduplicator.DeletedFile += new BinBot.Deduplicator.DeleteFileHandler(_deduplicator_DeletedFile);

            //hande low memory situation
            _ramEngine.PauseThreads += new ResourceMonitorEngine.PauseThreadsHandler(_ramEngine_PauseThreads);
            _ramEngine.ResumeThreads += new ResourceMonitorEngine.ResumeThreadsHandler(_ramEngine_ResumeThreads);
            _ramEngine.ResourceUseChanged += new ResourceMonitorEngine.ResourceUseChangedHandler(_ramEngine_ResourceUseChanged);
        }
    }
}
