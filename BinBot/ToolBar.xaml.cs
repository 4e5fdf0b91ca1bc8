/***********************************************************************
 * Nom    : ToolBar.xaml.cs
 * Resume : un toolbarr pour minimiser le menu du zle principal 
 * ************************************************************************/

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using FENLEVIA.Toolbar;
using FENLEVIA.Dialogs;
using System.Diagnostics;

namespace BinBot
{
	/// <summary>
	/// Interaction logic for ToolBar.xaml
	/// end result : collapse down automaticaly
	/// </summary>
	public partial class ToolBar : UserControl
	{
        #region Class Scope Declarations

        /// <summary>
        /// Keeps a toolbar in one of two places on its canvas, collapsed at top -580 or expanded at
        /// top 0, switched by the next and previous buttons or by a click on textBlock1. Each
        /// expand or click raises it above its siblings: it increments the shared Global.MaxZLevel
        /// counter and uses the new value. Collapsing puts it back to the z-index read at
        /// construction. The buy controls are hidden whenever a registration check passes, whether
        /// on expand, after the register dialog or on a registration event; nothing here shows them
        /// again. _isExpanded records which of the two positions is current.
        /// </summary>
        private bool _isExpanded = false;
        /// <summary>
        /// Read from the control's own ZIndex in the constructor; collapsing returns the toolbar to
        /// this level.
        /// </summary>
        private int _zLevel = int.MinValue;
        public int ZLevel
        {
            get { return _zLevel; }
            set { _zLevel = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Résume :constructeur de base
        /// </summary>
        public ToolBar()
		{
			this.InitializeComponent();

            _nextButton.MouseDown +=new MouseButtonEventHandler(_nextButton_MouseDown);
            _previousButton.MouseDown += new MouseButtonEventHandler(_previousButton_MouseDown);

            _zLevel = Panel.GetZIndex(this);
            // Writing the shared counter resets it to this toolbar's level, so later raises count
            // up from here.
            FENLEVIA.Global.Global.MaxZLevel = _zLevel;
            this.MouseDown += new MouseButtonEventHandler(ToolBar_MouseDown);

            FENLEVIA.Global.Global.RegistrationChanged +=  new FENLEVIA.Global.Global.RegistrationChangedHandler(Global_RegistrationChanged);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Global_RegistrationChanged() - 
        /// 
        /// </summary>
        private void Global_RegistrationChanged(bool isRegistered)
        {
            if (isRegistered)
            {
                _buy.Visibility = System.Windows.Visibility.Collapsed;
                label5.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        
        /// <summary>
        /// textBlock1_MouseDown() -
        ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBlock1_MouseDown(object sender, MouseButtonEventArgs e)
        {
           // Toggles according to _isExpanded; the null arguments are harmless because the
           // handlers use neither sender nor event data.
           if (_isExpanded)
           {
               _previousButton_MouseDown(null, null);
           }
           else
           {
               _nextButton_MouseDown(null, null);
           }
           // Raises the toolbar once more. After an expand it ends two above the previous maximum,
           // and after a collapse it is back on top even though collapsing lowered it.
           ToolBar_MouseDown(null, null);
        }

        /// <summary>
        /// ToolBar_MouseDown()
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Example: with MaxZLevel at 5, a click sets it to 6 and gives the toolbar ZIndex 6.
            FENLEVIA.Global.Global.MaxZLevel++;
            Panel.SetZIndex(this, FENLEVIA.Global.Global.MaxZLevel);
        }


        /// <summary>
        /// Résume : UpackButton click. Reduis le menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void _previousButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isExpanded = false;
            _nextButton.Visibility = System.Windows.Visibility.Visible;
            _previousButton.Visibility = Visibility.Hidden;

            Canvas.SetTop(this, -580);
            // Returns to the construction-time level, which can put it beneath controls raised
            // since then.
            Panel.SetZIndex(this, _zLevel);
        }

        /// <summary>
        /// Résume : UpackButton click. Agrandie les tailles des 
        /// boutons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void _nextButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Registration is checked again on every expand, so the buy controls hide even if no
            // registration event arrived.
            if (FENLEVIA.Global.Global.EvaluateRegistrationCode())
            {
                _buy.Visibility = System.Windows.Visibility.Collapsed;
                label5.Visibility = System.Windows.Visibility.Collapsed;
            }

            _isExpanded = true;
            _nextButton.Visibility = Visibility.Hidden; 
            _previousButton.Visibility = Visibility.Visible;

            Canvas.SetTop(this, 0);
            FENLEVIA.Global.Global.MaxZLevel++;
            Panel.SetZIndex(this, FENLEVIA.Global.Global.MaxZLevel);
        }
        
        /// <summary>
        /// Résume : ouvrir le browser sur la page du tutorial
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _help_MouseDown(object sender, MouseButtonEventArgs e)
        {
            string url = "http://photo-tools.example/Tutorial.aspx";
            try
            {
                // Opens the tutorial page with the system's default handler; any failure is
                // reported in a message box with the exception text.
                Process.Start(url);
            }
            catch (Exception ex)
            {
                MPMessageBox msg = new MPMessageBox();
                msg.MakeOneButtonOk();
                msg.Caption = "Unexpected Condition";
                msg.Message = "An attempt to open your default browser had resulted in the following error message: " + ex.Message;
                msg.Topmost = true;
                msg.ShowDialog();
            }
        }

        /// <summary>
        /// _buy_MouseDown() - 
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _buy_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RegisterDialog diag = new RegisterDialog();
            diag.TitleText = "FENLEVIA Photo De-duplicator";
            diag.SubTitleText = "Registering full version.";
            // Clears any overridden cursor so the dialog shows the normal one.
            Mouse.OverrideCursor = null;
            diag.ShowDialog();

            // The dialog is modal, so this check runs after it closes and hides the buy controls
            // if registration succeeded.
            if (FENLEVIA.Global.Global.EvaluateRegistrationCode())
            {
                _buy.Visibility = System.Windows.Visibility.Collapsed;
                label5.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #endregion
    }
}
