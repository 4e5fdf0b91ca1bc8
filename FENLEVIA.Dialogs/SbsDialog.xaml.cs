using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Resources;


namespace FENLEVIA.Dialogs
{
    /// <summary>
    /// Interaction logic for SbsDialog.xaml
    /// </summary>
    public partial class SbsDialog : Window
    {
        #region Constructor
        /// <summary>
        /// Hosts a SideBySide control; the paths are passed through only after InitializeComponent
        /// has created _backBone.
        /// </summary>
        public SbsDialog( string primaryPath, string secondaryPath )
        {
            InitializeComponent();

            Loaded +=new RoutedEventHandler( SbsDialog_Loaded );
            KeyDown += new KeyEventHandler( SbsDialog_KeyDown );

            _backBone._okButton.MouseDown += new MouseButtonEventHandler( _okButton_MouseDown );

            _backBone.PrimaryImagePath = primaryPath;
            _backBone.CompareImagePath = secondaryPath;
        }
        #endregion

        #region EventHandling
        /// <summary>
        /// Return acts like the OK button. The handler is called with null arguments, so it must
        /// never read sender or e.
        /// </summary>
        void SbsDialog_KeyDown( object sender, KeyEventArgs e )
        {
            if( e.Key == Key.Return )
            {
                _okButton_MouseDown( null, null );
            }
        }

        /// <summary>
        /// Asks once to bring the window to the front when it is not active; the system may refuse,
        /// and the dialog then opens behind the active window.
        /// </summary>
        void SbsDialog_Loaded( object sender, RoutedEventArgs e )
        {
            if( this.IsActive != true ) this.Activate();
        }

        // Closes the dialog no matter what
        void _okButton_MouseDown( object sender, MouseButtonEventArgs e )
        {
            this.Close();
        }
        #endregion
    }
}
