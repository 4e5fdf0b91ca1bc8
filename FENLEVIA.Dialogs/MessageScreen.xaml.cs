/*
 * Shows a title and a message with an OK and a delete button; MakeOneButtonOk or
 * MakeOneButtonDelete removes the other button and activates the one that stays.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using FENLEVIA.Common;
using System.Windows.Threading;

namespace FENLEVIA.Dialogs
{
  /// <summary>
  /// Interaction logic for MessageScreen.xaml
  /// </summary>
  public partial class MessageScreen : UserControl
  {
    #region Properties
    public string Message
    {
      // Text is read back from the controls themselves, so no field keeps a separate copy.
      get { return _message.Text;}
      set { _message.Text = value;}
    }

    public string Title
    {
      get { return _title.Content.ToString();}
      set { _title.Content = value;}
    }
    #endregion

    #region Constructor
    public MessageScreen()
    {
      InitializeComponent();
    }
    #endregion

    #region Public Methods
    public void MakeOneButtonOk()
    {
      _stackPanel.Children.Remove( _deleteButton );
      _okButton.IsActive = true;
    }

    public void MakeOneButtonDelete()
    {
      _stackPanel.Children.Remove( _okButton );
      _deleteButton.IsActive = true;
    }
    #endregion
  }
}
