/*
 * Button shape driven by IsActive: when active it has an orange fill and a hand cursor, and when
 * not a light grey fill and an arrow. Hovering over an active button turns it dark goldenrod, and
 * leaving puts back the colour for its state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENLEVIA.Common
{
    /// <summary>
    /// Interaction logic for PreviousButton.xaml
    /// </summary>
    public partial class PreviousButton : UserControl
    {
        private bool _isActive;
        public int ZOrder { get; set; }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Stored first, so that SetColor, which reads IsActive, picks the matching fill.
                _isActive = value;
                if (value)
                {
                    Cursor = System.Windows.Input.Cursors.Hand; 
                }
                else
                {
                    Cursor = System.Windows.Input.Cursors.Arrow; 
                }
                SetColor();
            }
        }

        private void SetColor()
        {
            if (IsActive)
            {
                ButtonColor.Fill = System.Windows.Media.Brushes.Orange;
            }
            else
            {
                ButtonColor.Fill = System.Windows.Media.Brushes.LightGray;
            }
        }

        public PreviousButton()
        {
            InitializeComponent();
            // The first paint is grey, because _isActive starts false.
            SetColor();
        }

        private void EventGrabber_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void EventGrabber_MouseEnter(object sender, MouseEventArgs e)
        {
            // An inactive button shows no hover colour.
            if (_isActive)
            {
                ButtonColor.Fill = System.Windows.Media.Brushes.DarkGoldenrod;
            }
        }

        private void EventGrabber_MouseLeave(object sender, MouseEventArgs e)
        {
            // Goes back to orange or grey according to IsActive at the moment the pointer leaves.
            SetColor();
        }
    }
}
