/*
 * A window that places CompareComplete inside its backbone layout with a single OK button and
 * closes when OK is pressed. TitleText writes both the window title and the backbone's title,
 * while SubTitleText goes only to the backbone.
 */
using System.Windows;
using System.Windows.Input;

namespace FENLEVIA.Dialogs
{
    /// <summary>
    /// Interaction logic for WarningDialog.xaml: the notice shown once comparison is done.
    /// </summary>
    public partial class WarningDialog : Window
    {
        #region Properties
        public string TitleText
        {
            // The getter reads the backbone's title, so a title set straight on the window is not
            // what comes back here.
            get { return _backBone.Title; }
            set { Title = value; _backBone.Title = value; }
        }

        public string SubTitleText
        {
            get { return _backBone.SubTitle; }
            set { _backBone.SubTitle = value; }
        }
        #endregion

        #region Constructor
        public WarningDialog()
        {
            InitializeComponent();

            _backBone.PlaceMainUI( new CompareComplete() );
            _backBone.MakeOneButtonOk();
            _backBone.OkButton.MouseDown += new MouseButtonEventHandler( _okButton_MouseDown );
        }
        #endregion

        #region EventHandling
        void _okButton_MouseDown( object sender, MouseButtonEventArgs e )
        {
            this.Close();
        }
        #endregion
    }
}
