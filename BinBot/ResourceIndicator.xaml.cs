/*
 * Turns CurrentValue, expected in the range 0 to 1, into X2 values for three elements named _red,
 * _orange and _green. Each set recomputes all three at once through SetIndicator.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BinBot
{
    public partial class ResourceIndicator : UserControl
    {
        public double CurrentValue
        {
            get
            {
                return _currentValue;
            }
            set
            {
                _currentValue = value;
                SetIndicator();
            }
        }

        /// <summary>
        /// Starts at Double.MinValue, but the constructor zeroes all three X2 values, which gives
        /// the same picture as a value of 1 or more.
        /// </summary>
        private double _currentValue = Double.MinValue;

        public ResourceIndicator()
        {
            InitializeComponent();
            _red.X2 = 0;
            _orange.X2 = 0;
            _green.X2 = 0;
        }

        private void SetIndicator()
        {
            // Traced bands: 0.8 gives 20 for all three; 0.5 gives 50, 50 and 33; 0.1 gives 90, 66
            // and 33; 0 or below gives 100, 66 and 33. NaN matches no branch and leaves the
            // previous X2 values.
            if (_currentValue >= 1)
            {
                _red.X2 = 0;
                _orange.X2 = 0;
                _green.X2 = 0;
            }
            else
                if (_currentValue >= .66)
                {
                    _red.X2 = (1 - _currentValue) * 100;
                    _orange.X2 = (1 - _currentValue) * 100;
                    _green.X2 = (1 - _currentValue) * 100;
                }
                else
                    if (_currentValue >= .33)
                    {
                        _red.X2 = (1 - _currentValue) * 100;
                        _orange.X2 = (1 - _currentValue) * 100;
                        _green.X2 = 33;
                    }
                    else
                        if (_currentValue < .33 && _currentValue > 0)
                        {
                            _red.X2 = (1 - _currentValue) * 100;
                            _orange.X2 = 66;
                            _green.X2 = 33;
                        }
                        else
                            if (_currentValue <= 0)
                            {
                                _red.X2 = 100;
                                _orange.X2 = 66;
                                _green.X2 = 33;
                            }
        }
    }
}
