/*
 * Slide-out options panel that loads the saved file patterns into its seven checkboxes, saves them
 * again whenever a box changes, and locks or unlocks those options. The setting is one
 * semicolon-separated string under the key FileType. Opening moves the panel to x = -3 and lifts
 * it with the shared Global.MaxZLevel counter. Closing moves it to x = -580 and restores the
 * z-index it had when built. DisableAll and EnableAll each raise Start, then close or reopen the
 * panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENLEVIA.BusinessObjects;
using FENLEVIA.Global;
using FENLEVIA.Toolbar;

namespace BinBot
{
    /// <summary>
    /// Interaction logic for Configurer.xaml
    /// </summary>
    public partial class Configurer : UserControl
    {
        /// <summary>
        /// Raised with no arguments by both DisableAll and EnableAll, so a handler cannot tell
        /// which one fired.
        /// </summary>
        public delegate void StartHandler();
        public event StartHandler Start;
        /// <summary>
        /// True while the panel is open; a title click reads it to choose between closing and
        /// opening.
        /// </summary>
        private bool _isExpanded;

        public int ZLevel
        {
            get { return _zLevel; }
            set { _zLevel = value; }
        }

        /// <summary>
        /// Resting z-index; the constructor always replaces this int.MinValue start with the value
        /// read from the canvas.
        /// </summary>
        private int _zLevel = int.MinValue; 

        public Configurer()
        {
            InitializeComponent();

            UserPreferenceCollection upc;

            textBlock1.MouseDown += textBlock1_MouseDown; 
            _nextButton.MouseDown += _nextButton_MouseDown; 
            _previousButton.MouseDown += _previousButton_MouseDown; 
            // The shared counter is overwritten, not raised, so its starting value comes from
            // whichever panel is built last.
            _zLevel = Canvas.GetZIndex(this);
            Global.MaxZLevel = _zLevel;
            // The panel first appears open, because Loaded runs the open handler.
            Loaded += Configurer_Loaded;
            MouseDown += Configurer_MouseDown;
            upc = new UserPreferenceCollection();
            upc.GetUserPreferenceByKey("FileType");
            // Only the first FileType entry is read; with none saved, the boxes keep the state
            // InitializeComponent gave them.
            if (upc.Count > 0)
            {
                string fileType = upc[0].UserPreferenceValue;
                string[] fileTypes = fileType.Split(';'); 
                foreach (string t in fileTypes)
                {
                    // Matching is exact and case-sensitive: "*.BMP" or an unknown pattern checks
                    // nothing, and boxes are only set here, never cleared.
                    switch (t)
                    {
                        case "*.bmp":
                            _bmp.IsChecked = true;
                            break;
                        case "*.jpg":
                            _jpg1.IsChecked = true;
                            break;
                        case "*.jpeg":
                            _jpg2.IsChecked = true;
                            break;
                        case "*.jpe":
                            _jpg3.IsChecked = true;
                            break;
                        case "*.tif":
                            _tif1.IsChecked = true;
                            break;
                        case "*.tiff":
                            _tif2.IsChecked = true;
                            break;
                        case "*.png":
                            _png.IsChecked = true;
                            break;
                    }
                }
            }
        }

        void Configurer_Loaded(object sender, RoutedEventArgs e)
        {
            _nextButton_MouseDown(null, null);
        }

        void Configurer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any click on the panel takes the next counter value, putting it above the panels
            // that were raised earlier.
            Global.MaxZLevel++; 
            Canvas.SetZIndex(this, Global.MaxZLevel); 
        }

        
        internal void _previousButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isExpanded = false;
            _nextButton.Visibility = Visibility.Visible; 
            _previousButton.Visibility = Visibility.Hidden;
            // Going back to the resting level, not to a new counter value, drops the closed panel
            // below the panels that were raised.
            Canvas.SetLeft(this, -580); 
            Canvas.SetZIndex(this, _zLevel); 
            // The click stops here, so Configurer_MouseDown does not raise the panel again.
            if (e != null)
            {
                e.Handled = true;
            }
        }

        internal void _nextButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isExpanded = true;
            _nextButton.Visibility = Visibility.Hidden;
            _previousButton.Visibility = Visibility.Visible;
            Canvas.SetLeft(this, -3);
            Global.MaxZLevel++;
            Canvas.SetZIndex(this, Global.MaxZLevel); 
        }

        private void _configureButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Ignored while _start is inactive, which DisableAll sets, so further clicks do
            // nothing until EnableAll runs.
            if (!_start.IsActive) return;
            // An exception from DisableAll, including one thrown by a Start handler, is caught
            // here.
            try
            {
                DisableAll(); 
            }
            catch (Exception f)
            {
            }
        }

        /// <summary>
        /// Clicking the title toggles the panel, then raises it again when it opened; a shut panel
        /// stays at its resting level.
        /// </summary>
        private void textBlock1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_isExpanded)
            {
                // Passing the real event args lets the close handler mark the click handled.
                _previousButton_MouseDown(null, e);
            }
            else
            {
                _nextButton_MouseDown(null, null);
                // Opening has already bumped the counter once; this call bumps it again.
                Configurer_MouseDown(null, null); 
            }
        }

        /// <summary>
        /// Rebuilds the whole list from the seven boxes in a fixed order. For example, bmp and png
        /// checked gives "*.bmp;*.png", and no box checked stores an empty string.
        /// </summary>
        private void type_Checked(object sender, RoutedEventArgs e)
        {
            UserPreferenceCollection upc = new UserPreferenceCollection(); 
            string fileType = "";
            upc.GetUserPreferenceByKey("FileType"); 
            if (_bmp.IsChecked.Value)
            {
                fileType = "*.bmp"; 
            }
            if (_jpg1.IsChecked.Value)
            {
                if (fileType == "")
                {
                    fileType = "*.jpg";
                }
                else
                {
                    fileType += ";*.jpg";
                }
            }
            if (_jpg2.IsChecked.Value)
            {
                if (fileType == "")
                {
                    fileType = "*.jpeg";
                }
                else
                {
                    fileType += ";*.jpeg";
                }
            }
            if (_jpg3.IsChecked.Value)
            {
                if (fileType == "")
                {
                    fileType = "*.jpe";
                }
                else
                {
                    fileType += ";*.jpe";
                }
            }
            if (_tif1.IsChecked.Value)
            {
                if (fileType == "")
                {
                    fileType = "*.tif";
                }
                else
                {
                    fileType += ";*.tif";
                }
            }
            if (_tif2.IsChecked.Value)
            {
                if (fileType == "")
                {
                    fileType = "*.tiff";
                }
                else
                {
                    fileType += ";*.tiff";
                }
            }
            if (_png.IsChecked.Value)
            {
                if (fileType == "")
                {
                    fileType = "*.png";
                }
                else
                {
                    fileType += ";*.png";
                }
            }
            // Updates the first stored FileType entry if there is one; otherwise it adds a new
            // preference under that key.
            if (upc.Count > 0)
            {
                upc[0].UserPreferenceValue = fileType;
                upc[0].UpdateUserPreference();
            }
            else
            {
                UserPreference up = new UserPreference();
                up.UserPreferenceKey = "FileType";
                up.UserPreferenceValue = fileType;
                up.AddUserPreference();
            }
        }

        

        /// <summary>
        /// Locks the checkboxes and _fileView and deactivates _start before raising Start, so
        /// handlers already see the locked state.
        /// </summary>
        private void DisableAll()
        {

            _tif1.IsEnabled = false; 
            _tif2.IsEnabled = false; 
            _bmp.IsEnabled = false; 
            _jpg1.IsEnabled = false; 
            _jpg2.IsEnabled = false; 
            _jpg3.IsEnabled = false; 
            _png.IsEnabled = false;
            _fileView.IsEnabled = false; 
            _start.IsActive = false;
            if (Start != null)
            {
                Start();
            }
            _previousButton_MouseDown(null, null); 
        }

        /// <summary>
        /// Undoes DisableAll on the same controls, raises Start, and reopens the panel.
        /// </summary>
        public void EnableAll()
        {
            _tif1.IsEnabled = true;
            _tif2.IsEnabled = true;
            _bmp.IsEnabled = true;
            _jpg1.IsEnabled = true;
            _jpg2.IsEnabled = true;
            _jpg3.IsEnabled = true;
            _png.IsEnabled = true;
            _fileView.IsEnabled = true;
            _start.IsActive = true;
            if (Start != null)
            {
                Start();
            }
            _nextButton_MouseDown(null, null); 
        }

       
    }
}
