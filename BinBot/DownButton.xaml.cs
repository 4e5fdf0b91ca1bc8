/*
 * Draws a button face whose fill and cursor follow IsActive: active shows orange with a hand
 * cursor, and inactive shows light grey with an arrow. Hovering darkens an active button to dark
 * goldenrod, while an inactive one keeps its grey, and leaving restores the colour of the current
 * state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BinBot {
    public partial class DownButton : UserControl  {

        private bool _isActive;
        private int _zOrder;

        public int ZOrder {
            get { return _zOrder; }
            set { _zOrder = value; }
        }
        public bool IsActive {
            get { return _isActive; }
            set {
                _isActive = value;
                if (value) {
                    Cursor = System.Windows.Input.Cursors.Hand;
                } else {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                }
                SetColor();
            }
        }

        /// <summary>
        /// Runs at construction and on mouse leave as well as on every IsActive change, so after a
        /// hover the fill always returns to the colour of the current state.
        /// </summary>
        private void SetColor() {
            if (IsActive) {
                ButtonColor.Fill = Brushes.Orange;
            } else {
                ButtonColor.Fill = Brushes.LightGray;
            }
        }

        public DownButton() {
            InitializeComponent();
            SetColor();
        }
        private void EventGrabber_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
        }
        private void EventGrabber_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            if (_isActive) {
                ButtonColor.Fill = Brushes.DarkGoldenrod;
            }
        }
        private void EventGrabber_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            SetColor();
        }
    }
}
