/*
 * A clickable tick that works the same way as the cross. IsActive sets the hand or arrow cursor
 * and an orange or light grey fill, and hovering an active tick darkens it to dark goldenrod until
 * the pointer leaves.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace FENLEVIA.Common
{
    /// <summary>
    /// Interaction logic for OkButton.xaml: a tick that confirms, drawn and coloured like NextButton.
    /// </summary>
    public partial class OkButton : UserControl
    {
        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                Cursor = value ? Cursors.Hand : Cursors.Arrow;
                SetColor();
            }
        }

        private void SetColor()
        {
            ButtonColor.Fill = IsActive ? System.Windows.Media.Brushes.Orange : System.Windows.Media.Brushes.LightGray;
        }

        public OkButton()
        {
            InitializeComponent();
            // Called after InitializeComponent so that ButtonColor is in place; a new tick is
            // inactive and therefore grey.
            SetColor();
        }

        private void EventGrabber_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_isActive)
            {
                ButtonColor.Fill = System.Windows.Media.Brushes.DarkGoldenrod;
            }
        }

        private void EventGrabber_MouseLeave(object sender, MouseEventArgs e)
        {
            SetColor();
        }
    }
}
