using System.Windows;
using System.Windows.Input;

namespace FENLEVIA.Dialogs
{
    /// <summary>
    /// Interaction logic for MPMessageBox.xaml
    /// </summary>
    public partial class MPMessageBox : Window
    {
        #region Fields
        private MessageBoxResult _messageResult = MessageBoxResult.Cancel;
        #endregion

        #region Properties
        public string Caption
        {
            get { return Title; }
            set { Title = value; _backBone.Title = value; }
        }

        public string Message
        {
            get { return _backBone.Message; }
            set { _backBone.Message = value; }
        }

        /// <summary>
        /// OK only when the OK button closed the box; the cross or any other close gives Cancel.
        /// </summary>
        public MessageBoxResult MessageResult
        {
            get { return _messageResult; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Hosts a MessageScreen the way SbsDialog hosts SideBySide, with OK and the cross.
        /// </summary>
        public MPMessageBox()
        {
            InitializeComponent();

            _backBone._okButton.IsActive = true;
            _backBone._deleteButton.IsActive = true;
            _backBone._okButton.MouseDown += new MouseButtonEventHandler( _okButton_MouseDown );
            _backBone._deleteButton.MouseDown += new MouseButtonEventHandler( _deleteButton_MouseDown );
        }
        #endregion

        #region Public Methods
        public void MakeOneButtonOk()
        {
            _backBone.MakeOneButtonOk();
        }
        #endregion

        #region EventHandling
        void _okButton_MouseDown( object sender, MouseButtonEventArgs e )
        {
            _messageResult = MessageBoxResult.OK;
            this.Close();
        }

        void _deleteButton_MouseDown( object sender, MouseButtonEventArgs e )
        {
            this.Close();
        }
        #endregion
    }
}
