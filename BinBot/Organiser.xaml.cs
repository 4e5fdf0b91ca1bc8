/*
 * Slide-out panel that opens and closes like Configurer but has no settings of its own. Opening
 * sets its left edge to -3 and gives it the next value of the shared Global.MaxZLevel counter.
 * Closing sets the left edge to -580 and restores the z-index read at construction. Any click on
 * the panel also takes the next counter value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FENLEVIA.Global;

namespace BinBot
{
    /// <summary>
    /// Interaction logic for Organiser.xaml
    /// </summary>
    public partial class Organiser : UserControl
    {
        /// <summary>
        /// Set on open and cleared on close; nothing in this class reads it.
        /// </summary>
        private bool _isExpanded;

        public int ZLevel
        {
            get { return _zLevel; }
            set { _zLevel = value; }
        }

        private int _zLevel = int.MinValue; 

        public Organiser()
        {
            InitializeComponent();

            _nextButton.MouseDown += _nextButton_MouseDown; 
            _previousButton.MouseDown += _previousButton_MouseDown; 
            // Records the resting level, then overwrites the shared counter with it.
            _zLevel = Canvas.GetZIndex(this); 
            Global.MaxZLevel = _zLevel; 
            MouseDown += Organiser_MouseDown;
        }

        void Organiser_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Global.MaxZLevel++; 
            Canvas.SetZIndex(this, Global.MaxZLevel); 
        }

        
        internal void _previousButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isExpanded = false;
            _nextButton.Visibility = Visibility.Visible; 
            _previousButton.Visibility = Visibility.Hidden;
            Canvas.SetLeft(this, -580); 
            Canvas.SetZIndex(this, _zLevel); 
            // The click stops here, so Organiser_MouseDown does not raise the panel again.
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

    
       
    }
}
