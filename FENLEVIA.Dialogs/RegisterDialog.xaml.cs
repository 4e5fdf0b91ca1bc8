using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENLEVIA.Dialogs
{
    /// <summary>
    /// Interaction logic for RegisterDialog.xaml: takes a registration code and keeps it only when
    /// Global accepts it.
    /// </summary>
    public partial class RegisterDialog : Window
    {
        #region Fields
        private TextBox _code = new TextBox();
        #endregion

        #region Properties
        public string TitleText
        {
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
        public RegisterDialog()
        {
            InitializeComponent();

            UserControl box = new UserControl();
            box.Content = _code;
            _backBone.PlaceMainUI( box );
            _backBone.MakeTwoButton();
            _backBone.OkButton.IsActive = true;
            _backBone.DeleteButton.IsActive = true;
            _backBone.OkButton.MouseDown += new MouseButtonEventHandler( _okButton_MouseDown );
            _backBone.DeleteButton.MouseDown += new MouseButtonEventHandler( _deleteButton_MouseDown );
        }
        #endregion

        #region EventHandling
        /// <summary>
        /// Setting the code evaluates it and raises RegistrationChanged; only an accepted code is
        /// saved for the next start, and a refused one keeps the dialog open.
        /// </summary>
        void _okButton_MouseDown( object sender, MouseButtonEventArgs e )
        {
            FENLEVIA.Global.Global.RegistrationCode = _code.Text;
            if( FENLEVIA.Global.Global.EvaluateRegistrationCode() )
            {
                Preferences.Save( "RegistrationCode", _code.Text );
                this.Close();
                return;
            }

            MPMessageBox msg = new MPMessageBox();
            msg.MakeOneButtonOk();
            msg.Caption = "Registration";
            msg.Message = "The registration code was not accepted. Please check it and try again.";
            msg.Topmost = true;
            msg.ShowDialog();
        }

        // Closes the dialog unregistered
        void _deleteButton_MouseDown( object sender, MouseButtonEventArgs e )
        {
            this.Close();
        }
        #endregion
    }
}
