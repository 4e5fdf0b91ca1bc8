/*
 * Bar whose top layer grows with CurrentValue divided by UpperBound, scaled to a full width of
 * 200.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BinBot
{
    /// <summary>
    /// Interaction logic for ProgressBar.xaml
    /// </summary>
    public partial class ProgressBar : UserControl
    {
        private const double _width = 200;
        private double _currentValue;
        private double _progress; 
        private double _upperBound = _width; 
        public double UpperBound
        {
            get { return _upperBound; }
            // Changing the bound does not resize the bar until CurrentValue is set again.
            set { _upperBound = value; }
        }

        public double CurrentValue
        {
            get { return _currentValue; }
            set
            {
                _currentValue = value;
                // With a zero bound the value is stored, but the bar is not redrawn.
                if (_upperBound != 0)
                {
                    // For example, a bound of 50 and a value of 25 give 25 / 50 * 200 = 100. A
                    // value above the bound gives more than 200 and leaves the width unchanged.
                    _progress = _currentValue / _upperBound * _width;
                    if (_progress <= _width)
                    {
                        _topBar.Width = _progress;
                    }
                }
            }
        }

        public ProgressBar(double upperBound)
        {
            InitializeComponent();
            _upperBound = upperBound; 
        }

        public ProgressBar()
        {
            InitializeComponent();
            _upperBound = _width;
        }
    }
}
