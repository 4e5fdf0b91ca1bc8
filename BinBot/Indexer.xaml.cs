/*
 * Displays the progress of an indexing session in a panel that opens at left 0 and closes at left
 * -580. Callers supply the start time, current folder, file counts, progress value and current
 * picture, and most setters store the value and hand the matching display update to the UI thread
 * through Dispatcher.Invoke. Setting SessionStarted calls Start, which runs a worker that rebuilds
 * the elapsed-time text once a second until Stop ends it. Labels are written only while the panel
 * is open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using FENLEVIA.Global;
using FENLEVIA.Common;


namespace BinBot {
    public partial class Indexer : UserControl {

        /// <summary>
        /// Null until the control loads, when it takes the waiting text; after that it changes only
        /// through CurrentFolder.
        /// </summary>
        private string _currentFolder = null;

        /// <summary>
        /// Thread running FormatLapsedString for the current session; it is null before Start and
        /// after ThreadStop or Stop, which Stop's finally block relies on.
        /// </summary>
        private Thread _worker;
        /// <summary>
        /// Loop flag read by the worker on each pass and cleared by ThreadStop.
        /// </summary>
        private bool _runThread;
        private string _lapsedValue;

        /// <summary>
        /// True while the panel is open; the label and preview updates do nothing while it is
        /// false.
        /// </summary>
        private bool _isExpanded;

        private DateTime _sessionStarted = DateTime.MinValue;
        private TimeSpan _elapsedTime = new TimeSpan();

        private int _fileCount = Int32.MinValue;
        private int _newFileCount = Int32.MinValue;

        private double _progress = Double.NaN;

        private long _lapsed = Int64.MinValue;

        /// <summary>
        /// Resting Z index, taken from the layout at construction and restored whenever the panel
        /// closes.
        /// </summary>
        private int _zLevel = Int32.MinValue;

        private string _currentPicture;

        /// <summary>
        /// The default is kept here only; the bar receives a bound only when UpperBound is set.
        /// </summary>
        private double _upperBound = 200.0;


        //
        // properties
        //
        public string CurrentPicture {
            get { return _currentPicture; }
            set {
                // The first picture set, at start or after a Stop, reveals the preview and its
                // frame; later values only refresh the image, so the preview stays visible until
                // Stop hides it.
                if (_currentPicture == null) {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(delegate() { ShowPreview(); }));
                }
                _currentPicture = value;
                // UpdatePreview returns at once while the panel is closed, so a picture set then
                // is stored but not drawn.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(delegate() { UpdatePreview(); }));
            }
        }
        public double UpperBound {
            get { return _upperBound; }
            set {
                _upperBound = value;
                _bar.UpperBound = value;
                // Setting a bound is what reveals the bar; Progress alone leaves it hidden, as the
                // constructor set it.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                   new Action(delegate() { ShowProgressBar(); }));
            }
        }
        public double Progress {
            get { return _progress; }
            set {
                _progress = value;
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(delegate() { SetProgressBar(); }));
            }
        }
        public int ZLevel {
            get { return _zLevel; }
            set { _zLevel = value; }
        }
        public DateTime SessionStarted {
            get { return _sessionStarted; }
            set {
                _sessionStarted = value;
                labelTimeStarted.Content = _sessionStarted.ToString("dd MMM yyyy HH:mm:ss");
                // The field is assigned before Start so the worker measures from the new time;
                // every assignment creates another worker thread.
                Start();
            }
        }
        public string CurrentFolder {
            get { return _currentFolder; }
            set {
                _currentFolder = value;
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(delegate() { SetCurrentFolder(); }));
            }
        }
        public int FileCount {
            get { return _fileCount; }
            set {
                _fileCount = value;
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(delegate() { SetFileCount(); }));
            }
        }
        public int NewFileCount {
            get { return _newFileCount; }
            set {
                _newFileCount = value;
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(delegate() { SetNewFileCount(); }));
            }
        }
        public Indexer() {

            InitializeComponent();

            // The bar, preview and frame stay hidden until UpperBound or the first CurrentPicture
            // shows them.
            _bar.Visibility = Visibility.Hidden;
            _preview.Visibility = Visibility.Hidden;
            _border.Visibility = Visibility.Hidden;

            _nextButton.MouseDown += new System.Windows.Input.MouseButtonEventHandler(_nextButton_MouseDown);
            _previousButton.MouseDown += new System.Windows.Input.MouseButtonEventHandler(_previousButton_MouseDown);

            // The layout's Z index becomes the resting level and the shared MaxZLevel is reset to
            // it, so every raise then counts up from there.
            _zLevel = Panel.GetZIndex(this);
            Global.MaxZLevel = _zLevel;

            MouseDown += new System.Windows.Input.MouseButtonEventHandler(Indexer_MouseDown);

            _cogs.Visibility = Visibility.Visible;

            Loaded += new RoutedEventHandler(Indexer_Loaded);
        }
        ~Indexer() {
            Stop();

        }
        private void Indexer_Loaded(object sender, RoutedEventArgs e) {
            _currentFolder = "Waiting for start...";
            // Written directly: the panel loads collapsed, where SetCurrentFolder changes nothing.
            labelCurrentFolder.Text = _currentFolder;
            labelCurrentFolder.ToolTip = _currentFolder;
        }
        private void textBlock1_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (_isExpanded) {
                _previousButton_MouseDown(null, e);
            } else {
                // Only an opened panel is raised; a shut one stays at its resting level.
                _nextButton_MouseDown(null, null);
                Indexer_MouseDown(null, null);
            }
        }
        /// <summary>
        /// Takes the next shared level: with MaxZLevel at 3 it becomes 4, and the panel is drawn
        /// above any panel still at 3 or lower.
        /// </summary>
        private void Indexer_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            Global.MaxZLevel++;
            Panel.SetZIndex(this, Global.MaxZLevel);
        }
        public void _previousButton_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            _isExpanded = false;
            _nextButton.Visibility = Visibility.Visible;
            _previousButton.Visibility = Visibility.Hidden;
            // Restoring _zLevel drops the closed panel back beneath the panels raised since it
            // opened.
            Canvas.SetLeft(this, -580);
            Panel.SetZIndex(this, _zLevel);
            _cogs.Stop();
            // The click stops here, so Indexer_MouseDown does not raise the panel again.
            if (e != null) {
                e.Handled = true;
            }
        }
        public void _nextButton_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            _isExpanded = true;
            _nextButton.Visibility = Visibility.Hidden;
            _previousButton.Visibility = Visibility.Visible;
            // Opening does not redraw the labels; they keep their last written text until the next
            // setter call reaches them.
            Canvas.SetLeft(this, 0);
            Global.MaxZLevel++;
            Panel.SetZIndex(this, Global.MaxZLevel);
            _cogs.Start();
        }
        /// <summary>
        /// Runs on the worker: each pass measures the time since _sessionStarted and formats hours,
        /// minutes and seconds with singular or plural words, e.g. 3725 seconds gives "1 hour 2
        /// minutes 5 seconds".
        /// </summary>
        private void FormatLapsedString() {
            while (_runThread) {
                _lapsed = DateTime.Now.Ticks - _sessionStarted.Ticks;
                _elapsedTime = new TimeSpan(_lapsed);

                int hours = _elapsedTime.Hours;
                int minutes = _elapsedTime.Minutes;
                int seconds = _elapsedTime.Seconds;

                string hourLabel = hours == 1 ? " hour " : " hours ";
                string minuteLabel = minutes == 1 ? " minute " : " minutes ";
                string secondsLabel = seconds == 1 ? " second" : " seconds";

                _lapsedValue = hours.ToString() + hourLabel + minutes.ToString() + minuteLabel + seconds.ToString() + secondsLabel;
                // Invoke blocks the worker until the UI thread has handled the text, and then the
                // one-second sleep follows, so each pass takes a second plus that wait.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(delegate() { SetLapsedValue(); }));
                Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Reads the whole file into memory and decodes it with OnLoad caching, so the bitmap keeps
        /// its pixels after the stream closes and the file is not held open.
        /// </summary>
        private void UpdatePreview() {

            if (!_isExpanded) return;

            byte[] buffer = null;

            System.IO.MemoryStream ms = null;

            // A missing file skips the update, and any read or decode error is swallowed, which
            // leaves the previous image on screen.
            try {
                if (System.IO.File.Exists(_currentPicture)) {
                    buffer = System.IO.File.ReadAllBytes(_currentPicture);

                    using (ms = new System.IO.MemoryStream(buffer)) {
                        lock (ms) {
                            ms.Seek(0, System.IO.SeekOrigin.Begin);
                            System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
                            bitmap.BeginInit();
                            bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                            bitmap.StreamSource = ms;
                            bitmap.EndInit();

                            // Fits the longer side into 65 units and keeps the aspect ratio:
                            // 200x100 becomes 65x32.5 with a 67x34.5 frame, while a 40x30 image
                            // keeps its own size.
                            double maxSize = bitmap.Width > bitmap.Height ? bitmap.Width : bitmap.Height;

                            if (maxSize <= 65d) {
                                _preview.Width = bitmap.Width;
                                _preview.Height = bitmap.Height;
                            } else if (bitmap.Width >= bitmap.Height) {
                                _preview.Width = 65.0;
                                _preview.Height = 65.0 * (bitmap.Height / bitmap.Width);
                            } else {
                                _preview.Height = 65.0;
                                _preview.Width = 65.0 * (bitmap.Width / bitmap.Height);
                            }
                            _border.Width = _preview.Width + 2.0;
                            _border.Height = _preview.Height + 2.0;

                            _preview.Source = bitmap;
                        }
                    }
                }
            } catch {
            } finally {
                if(ms != null) ms.Close();
            }
        }

        private void HidePreview() {
            _preview.Visibility = Visibility.Hidden;
            _border.Visibility = Visibility.Hidden;
            // The next session's first picture shows the preview again.
            _currentPicture = null;
        }
        private void ShowPreview() {
            _preview.Visibility = Visibility.Visible;
            _border.Visibility = Visibility.Visible;
        }
        private void ShowProgressBar() {
            _bar.Visibility = Visibility.Visible;
        }
        private void HideProgressBar() {
            _bar.Visibility = Visibility.Hidden;
        }
        private void SetProgressBar() {
            // Unlike the labels, the bar is updated whether or not the panel is open.
            _bar.CurrentValue = _progress;
        }
        private void SetLapsedValue() {
            if (_isExpanded) {
                labelElapsed.Content = _lapsedValue;
            }
        }
        private void SetCurrentFolder() {
            if (_isExpanded) {
                labelCurrentFolder.Text = _currentFolder;
                labelCurrentFolder.ToolTip = _currentFolder;
            }
        }
        private void SetFileCount() {
            if (_isExpanded) {
                // Chooses the singular only for exactly one, e.g. "1 picture file" but "0 picture
                // files".
                labelProcessed.Content = _fileCount == 1 ? _fileCount.ToString() + " picture file" : _fileCount.ToString() + " picture files";
            }
        }
        private void SetNewFileCount() {
            if (_isExpanded) {
                labelNewFound.Content = _newFileCount == 1 ? _newFileCount.ToString() + " new file" : _newFileCount.ToString() + " new files";
            }
        }
        private void StopCogs() {
            _cogs.Stop();
            _cogs.Visibility = Visibility.Hidden;
        }
        private void StartCogs() {
            _cogs.Visibility = Visibility.Visible;
            _cogs.Start();
        }
        private void ThreadStop() {
            Cursor = System.Windows.Input.Cursors.Arrow;
            _runThread = false;
            // The worker is aborted as well as flagged, so it stops even while it is in its
            // one-second sleep. Abort throws for a suspended thread, so a paused worker is
            // resumed first.
            if ((_worker.ThreadState & System.Threading.ThreadState.Suspended) != 0) {
                _worker.Resume();
            }
            _worker.Abort();
            _previousButton_MouseDown(null, null);
            // Clearing the reference tells Stop's finally block that no worker is left to abort.
            _worker = null;
        }
        public void Start() {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                   new Action(delegate() { StartCogs(); }));
            // Set before the thread starts; otherwise the loop in FormatLapsedString would exit on
            // its first check.
            _runThread = true;
            _worker = new System.Threading.Thread(FormatLapsedString);
            _worker.Start();
            Cursor = System.Windows.Input.Cursors.AppStarting;
        }
        /// <summary>
        /// Shuts a session down in order: cogs, progress bar, preview and then the worker, each on
        /// the UI thread. Any failure, such as ThreadStop meeting a null worker, is swallowed, and
        /// the finally block still aborts any worker left behind.
        /// </summary>
        public void Stop() {
            try {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                       new Action(delegate() { StopCogs(); }));
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                       new Action(delegate() { HideProgressBar(); }));
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                       new Action(delegate() { HidePreview(); }));
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                       new Action(delegate() { ThreadStop(); }));
            } catch {
            } finally {
                if (_worker != null) {
                    _worker.Abort();
                    _worker = null;
                }
            }
        }
        /// <summary>
        /// Suspends the worker so the elapsed text freezes; a missing or not-running worker makes
        /// the call fail quietly.
        /// </summary>
        public void Pause() {
            try {
                _worker.Suspend();
            } catch {
            }
        }
        /// <summary>
        /// Lets a paused worker continue; failures, such as no worker or one that is not suspended,
        /// are ignored.
        /// </summary>
        public void Resume() {
            try {
                _worker.Resume();
            } catch {
            }
        }
    }
}
