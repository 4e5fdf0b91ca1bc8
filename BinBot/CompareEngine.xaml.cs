/*
 * Drives a sliding panel that reports a two-image comparison. Callers set the image paths,
 * activity text, progress values and bounds, and each setter stores its value and then runs the
 * matching UI update through Dispatcher.Invoke. The first primary image of a session sets
 * SessionStarted, which starts a background worker that rewrites the elapsed-time label once a
 * second until Stop. Expanding moves the panel to Canvas left 0 and above the other panels by
 * raising the shared FENLEVIA.Global.Global.MaxZLevel counter. Collapsing moves it to -580 and
 * back to the z-index recorded in the constructor.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BinBot
{
    public partial class CompareEngine : UserControl
    {
        /// <summary>
        /// Parameterless delegate that wraps each lambda passed to Dispatcher.Invoke; it hides
        /// System.Action within this class.
        /// </summary>
        public delegate void Action();
        /// <summary>
        /// Bounding box for the two thumbnails, 200 wide and 150 high; the sizing rule is in
        /// ChangePrimaryImage.
        /// </summary>
        private const double _imageWidth = 200;
        private const double _imageHeight = 150;
        /// <summary>
        /// True while the panel is slid open; the elapsed label and the compare image update only
        /// while it is set.
        /// </summary>
        private bool _isExpanded;
        private string _primaryImagePath;
        /// <summary>
        /// Text after the ';' in PrimaryImagePath, or the whole value. This is the file
        /// ChangePrimaryImage reads, while _primaryImagePath is only displayed.
        /// </summary>
        private string _primaryFriendly;
        private string _compareImagePath;
        /// <summary>
        /// Split the same way as the primary pair; this is the file ChangeCompareImage reads.
        /// </summary>
        private string _compareFriendly;
        private double _upperBound = 200;
        private double _compareUpperBound = 200;
        private double _progress;
        private string _activityValue;
        private double _compareProgress;
        private Thread _worker;
        private DateTime _sessionStarted = DateTime.MinValue;
        private TimeSpan _elapsedTime = new TimeSpan();
        private long _lapsed = Int64.MinValue;
        /// <summary>
        /// Makes only the first primary image ever set open the panel by itself; Stop does not
        /// reset it.
        /// </summary>
        private bool _isFirstTime = true;
        /// <summary>
        /// False until the first primary image of a session and cleared again by Stop. It ends the
        /// worker loop and also marks whether a session is running.
        /// </summary>
        private bool _runThread;
        private string _lapsedValue;
        /// <summary>
        /// Resting z-index captured in the constructor; collapsing returns the panel to it.
        /// </summary>
        private int _zLevel = Int32.MinValue;

        public DateTime SessionStarted
        {
            get
            {
                return _sessionStarted;
            }
            set
            {
                // Each assignment starts another worker thread; ChangePrimaryImage assigns it only
                // while _runThread is false, so once per session.
                _sessionStarted = value;
                Start();
            }
        }

        public string Activity
        {
            get
            {
                return _activityValue;
            }
            set
            {
                _activityValue = value;
                // Invoke waits on the UI thread, so the caller returns only after the label shows
                // the new text.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => SetActivity()));
            }
        }

        public double UpperBound
        {
            get
            {
                return _upperBound;
            }
            set
            {
                _upperBound = value;
                _bar.UpperBound = value;
                // Giving a bound also makes the bar visible.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ShowProgressBar()));
            }
        }

        public double CompareUpperBound
        {
            get
            {
                return _compareUpperBound;
            }
            set
            {
                _compareUpperBound = value;
                _compareBar.UpperBound = value;
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ShowCompareProgressBar()));
            }
        }

        public double Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
                // Runs on the UI thread because the bar is a UI element and this setter can be
                // called from a worker thread.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => SetProgressBar()));
            }
        }

        public double CompareProgress
        {
            get
            {
                return _compareProgress;
            }
            set
            {
                _compareProgress = value;
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => SetCompareProgressBar()));
            }
        }

        public string PrimaryImagePath
        {
            get
            {
                return _primaryImagePath;
            }
            set
            {
                // Example: "Cat;cat.png" shows Cat and loads cat.png, while "cat.png" alone is
                // used for both. A value with two or more ';' matches no case and changes nothing,
                // and a null value throws from Split.
                string[] values = value.Split(';');
                switch (values.Length)
                {
                    case 2:
                        {
                            _primaryImagePath = values[0];
                            _primaryFriendly = values[1];
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ChangePrimaryImage()));
                            break;
                        }
                    case 1:
                        {
                            _primaryImagePath = values[0];
                            _primaryFriendly = values[0];
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ChangePrimaryImage()));
                            break;
                        }
                }
            }
        }

        public string CompareImagePath
        {
            get
            {
                return _compareImagePath;
            }
            set
            {
                // Same split as PrimaryImagePath, but ChangeCompareImage never displays the name
                // part.
                string[] values = value.Split(';');
                switch (values.Length)
                {
                    case 2:
                        {
                            _compareImagePath = values[0];
                            _compareFriendly = values[1];
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ChangeCompareImage()));
                            break;
                        }
                    case 1:
                        {
                            _compareImagePath = values[0];
                            _compareFriendly = values[0];
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ChangeCompareImage()));
                            break;
                        }
                }
            }
        }

        public int ZLevel
        {
            get
            {
                return _zLevel;
            }
            set
            {
                // A new value takes effect at the next collapse, which restores it.
                _zLevel = value;
            }
        }

        public CompareEngine()
        {
            InitializeComponent();
            // Both bars stay hidden until a bound is set or a primary image arrives.
            _bar.Visibility = Visibility.Hidden;
            _compareBar.Visibility = Visibility.Hidden;
            _nextButton.MouseDown += _nextButton_MouseDown;
            _previousButton.MouseDown += _previousButton_MouseDown;
            // The resting z-index seeds the shared counter, so the next raise goes one above it.
            // Another panel built later overwrites the counter with its own level.
            _zLevel = Panel.GetZIndex(this);
            FENLEVIA.Global.Global.MaxZLevel = _zLevel;
            this.MouseDown += CompareEngine_MouseDown;
            // The cogs are visible from the start but animate only while the panel is expanded,
            // since the expand and collapse handlers start and stop them.
            _cogs.Visibility = Visibility.Visible;
            this.Loaded += CompareEngine_Loaded;
            textBlock1.MouseDown += textBlock1_MouseDown;
            this.Cursor = Cursors.AppStarting;
        }

        /// <summary>
        /// Clicking the title toggles the panel open or shut; only an opened panel is brought to
        /// the front, a shut one stays at its resting level.
        /// </summary>
        private void textBlock1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_isExpanded)
            {
                _previousButton_MouseDown(null, e);
            }
            else
            {
                _nextButton_MouseDown(null, null);
                // Expanding has already raised the shared counter; this call raises it once more.
                CompareEngine_MouseDown(null, null);
            }
        }

        private void CompareEngine_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void CompareEngine_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every click lifts this panel one above the highest level handed out so far; for
            // example, a counter at 5 puts it at 6.
            FENLEVIA.Global.Global.MaxZLevel += 1;
            Panel.SetZIndex(this, FENLEVIA.Global.Global.MaxZLevel);
        }

        /// <summary>
        /// Collapses the panel; e may be null, because Stop passes none.
        /// </summary>
        public void _previousButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isExpanded = false;
            _nextButton.Visibility = Visibility.Visible;
            _previousButton.Visibility = Visibility.Hidden;
            Canvas.SetLeft(this, -580);
            Panel.SetZIndex(this, _zLevel);
            // The click stops here, so the panel's own MouseDown does not raise it again.
            if (e != null)
            {
                e.Handled = true;
            }
            _cogs.Stop();
        }

        public void _nextButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isExpanded = true;
            _nextButton.Visibility = Visibility.Hidden;
            _previousButton.Visibility = Visibility.Visible;
            Canvas.SetLeft(this, 0);
            FENLEVIA.Global.Global.MaxZLevel += 1;
            Panel.SetZIndex(this, FENLEVIA.Global.Global.MaxZLevel);
            // Each expand starts a new cogs thread, and the matching collapse stops it.
            _cogs.Start();
        }

        public void Start()
        {
            // The loop runs only if _runThread is already true when the thread starts; otherwise
            // it exits at once.
            _worker = new Thread(FormatLapsedString);
            // A background thread, so the loop does not keep the process alive when Stop is never
            // called.
            _worker.IsBackground = true;
            _worker.Start();
        }

        public void Stop()
        {
            this.Cursor = Cursors.Arrow;
            _bar.Visibility = Visibility.Hidden;
            _compareBar.Visibility = Visibility.Hidden;
            _cogs.Stop();
            _cogs.Visibility = Visibility.Hidden;
            // Exceptions are swallowed, for example when no session ever started and _worker is
            // still null. _runThread is cleared first, so a running loop ends either way.
            try
            {
                _runThread = false;
                _worker.Abort();
                _worker = null;
            }
            catch
            {
            }

            // Collapses the panel to its resting z-level. _isFirstTime stays false, so a later
            // session does not open the panel by itself.
            _previousButton_MouseDown(null, null);

        }

        public void Pause()
        {
            // Freezes the elapsed-time loop; failures, such as having no worker, are ignored.
            try
            {
                _worker.Suspend();
            }
            catch
            {
            }
        }

        public void Resume()
        {
            // The label catches up at once after Resume, because elapsed time is computed from the
            // wall clock, not counted.
            try
            {
                _worker.Resume();
            }
            catch
            {

            }
        }
        private void SetLapsedValue()
        {
            // A collapsed panel keeps the last text it showed, while the value is still recomputed
            // each second.
            if (_isExpanded)
            {
                labelElapsed.Content = _lapsedValue;
            }
        }
        private void FormatLapsedString()
        {
            while (_runThread)
            {
                // Elapsed time is the current time minus the session start, so pauses do not shift
                // it.
                _lapsed = DateTime.Now.Ticks - _sessionStarted.Ticks;
                _elapsedTime = new TimeSpan(_lapsed);
                // Uses the Hours component, so whole days drop out: 25 h 3 min reads "1 hour 3
                // minutes 0 seconds". Likewise 3725 s gives "1 hour 2 minutes 5 seconds", and
                // exactly 1 takes the singular.
                var hours = _elapsedTime.Hours;
                var minutes = _elapsedTime.Minutes;
                var seconds = _elapsedTime.Seconds;
                var hoursString = hours == 1 ? " hour " : " hours ";
                var minutesString = minutes == 1 ? " minute " : " minutes ";
                var secondsString = seconds == 1 ? " second" : " seconds";
                _lapsedValue = hours + hoursString + minutes + minutesString + seconds + secondsString;
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => SetLapsedValue()));
                System.Threading.Thread.Sleep(1000);
            }
        }

        private void SetActivity()
        {
            _activity.Content = _activityValue;
            _activity.ToolTip = _activityValue;
        }

        private void ShowProgressBar()
        {
            _bar.Visibility = Visibility.Visible;
        }

        private void ShowCompareProgressBar()
        {
            _compareBar.Visibility = Visibility.Visible;
        }

        private void HideProgressBar()
        {
            _bar.Visibility = Visibility.Hidden;
        }

        private void HideCompareProgressBar()
        {
            _compareBar.Visibility = Visibility.Hidden;
        }

        private void SetProgressBar()
        {
            _bar.CurrentValue = _progress;
        }

        private void SetCompareProgressBar()
        {
            _compareBar.CurrentValue = _compareProgress;
        }

        private void ChangePrimaryImage()
        {
            // Starts a session on the first image after construction or after Stop. The flag is
            // set before SessionStarted so the new worker's loop sees it.
            if (!_runThread)
            {
                _runThread = true;
                SessionStarted = DateTime.Now;
            }
            // Opens the panel automatically only once in the control's lifetime.
            if (!_isExpanded && _isFirstTime)
            {
                _isFirstTime = false;
                _nextButton_MouseDown(null,null);
            }
            this.Cursor = Cursors.AppStarting;
            // Both bars appear with each primary image, whether or not a bound was set.
            _bar.Visibility = Visibility.Visible;
            _compareBar.Visibility = Visibility.Visible;
            byte[] imageBytes = null;
            MemoryStream ms = null;
            try
            {
                // A missing file leaves the earlier name and picture untouched; only the cursor
                // and bars change.
                if (System.IO.File.Exists(_primaryFriendly))
                {
                    _name1.Text = _primaryImagePath;
                    _name1.ToolTip = _primaryImagePath;
                    // The file is read into memory first, so the decoder works from the bytes
                    // rather than from an open file.
                    imageBytes = System.IO.File.ReadAllBytes(_primaryFriendly);
                    ms = new MemoryStream(imageBytes);
                    lock (ms)
                    {
                        ms.Seek(0, SeekOrigin.Begin);
                        var image = new System.Windows.Media.Imaging.BitmapImage();
                        image.BeginInit();
                        // OnLoad decodes during EndInit, so closing the stream in finally leaves
                        // the bitmap usable.
                        image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        image.StreamSource = ms;
                        image.EndInit();
                        // The bitmap's Width and Height are in device-independent units, so the
                        // file's DPI setting changes the size compared here.
                        var maxSide = image.Width > image.Height ? image.Width : image.Height;
                        // Images whose longer side fits in 150 keep their own size. Larger ones
                        // keep their shape, the wider side 200 or the taller side 150, e.g.
                        // 400x300 becomes 200x150 and 300x400 becomes 112.5x150.
                        if (maxSide <= _imageHeight)
                        {
                            _primaryImage.Width = image.Width;
                            _primaryImage.Height = image.Height;
                        }
                        else
                        {
                            if (image.Width >= image.Height)
                            {
                                _primaryImage.Width = _imageWidth;
                                _primaryImage.Height = _imageWidth * (image.Height / image.Width);
                            }
                            else
                            {
                                _primaryImage.Height = _imageHeight;
                                _primaryImage.Width = _imageHeight * (image.Width / image.Height);
                            }
                        }
                        _primaryImage.Source = image;
                    }
                }
            }
            catch
            {
                // The name already shows the new file, so the old picture is not left beside it.
                _primaryImage.Source = null;
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                }
            }
        }

        private void ChangeCompareImage()
        {
            // While collapsed, a new compare path is stored but not shown; it appears only when it
            // is set again after expanding.
            if (!_isExpanded)
            {
                return;
            }
            byte[] imageBytes = null;
            MemoryStream ms = null;
            try
            {
                // Unlike the primary image, this leaves the cursor, bars and session untouched.
                if (System.IO.File.Exists(_compareFriendly))
                {
                    imageBytes = System.IO.File.ReadAllBytes(_compareFriendly);
                    ms = new MemoryStream(imageBytes);
                    lock (ms)
                    {
                        ms.Seek(0, SeekOrigin.Begin);
                        var image = new System.Windows.Media.Imaging.BitmapImage();
                        image.BeginInit();
                        image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        image.StreamSource = ms;
                        image.EndInit();
                        var maxSide = image.Width > image.Height ? image.Width : image.Height;
                        // Same sizing rule as the primary image: 100x80 stays 100x80, and 600x300
                        // becomes 200x100.
                        if (maxSide <= _imageHeight)
                        {
                            _compareImage.Width = image.Width;
                            _compareImage.Height = image.Height;
                        }
                        else
                        {
                            if (image.Width >= image.Height)
                            {
                                _compareImage.Width = _imageWidth;
                                _compareImage.Height = _imageWidth * (image.Height / image.Width);
                            }
                            else
                            {
                                _compareImage.Height = _imageHeight;
                                _compareImage.Width = _imageHeight * (image.Width / image.Height);
                            }
                        }
                        _compareImage.Source = image;
                    }
                }
            }
            catch
            {
                // A file that exists but does not decode clears the compare picture.
                _compareImage.Source = null;
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                }
            }
        }
    }
}
