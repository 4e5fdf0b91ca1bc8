/*
 * Hosts a wizard-style screen with a title, a subtitle, a stack of buttons and a workspace that
 * holds the current main UserControl. Callers choose a button layout with MakeTwoButton,
 * MakeOneButtonOk or MakeOneButtonDelete. The one-button forms first strip the previous and next
 * buttons, then remove the other button of the OK and delete pair and activate the one that stays.
 * PlaceMainUI adds content to the workspace, GetMainUI finds it again by type, and
 * RemoveMainControl takes it out.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using FENLEVIA.Common;
using System.Windows.Threading;

namespace FENLEVIA.Dialogs
{
  /// <summary>
  /// Interaction logic for DisplayConfigurationScreen.xaml
  /// </summary>
  public partial class DisplayConfigurationScreen : UserControl
  {
    #region Fields
    /// <summary>
    /// These values are only stored and returned through the properties below.
    /// </summary>
    private Guid _guid;
    private string _toolTip;
    #endregion

    #region Properties
    public string ToolTip
    {
      get { return _toolTip; }
      set { _toolTip = value; }
    }

    public Guid UniqueIdentifier
    {
      get { return _guid;}
      set { _guid = value;}
    }

    public DeleteButton DeleteButton
    {
      get { return _deleteButton;}
    }

    public OkButton OkButton
    {
      get { return _okButton;}
    }

    public string SubTitle
    {
      get { return _subTitle.Content.ToString();}
      set { _subTitle.Content = value;}
    }

    public string Title
    {
      get { return _title.Content.ToString();}
      set { _title.Content = value;}
    }
    #endregion

    #region Constructor
    public DisplayConfigurationScreen()
    {
      InitializeComponent();
    }
    #endregion

    #region Public Methods
    public void MakeOneButtonOk()
    {
      MakeTwoButton();
      _stackPanel.Children.Remove( _deleteButton );
      _okButton.IsActive = true;
    }

    public void MakeOneButtonDelete()
    {
      MakeTwoButton();
      _stackPanel.Children.Remove( _okButton );
      _deleteButton.IsActive = true;
    }

    public void MakeTwoButton()
    {
      _stackPanel.Children.Remove( _previousButton );
      _stackPanel.Children.Remove( _nextButton );
    }
    #endregion

    #region Private Methods
    public void PlaceMainUI( UserControl control )
    {
      // Every placed control gets the same fixed 600 by 300 size and sits at the workspace's left
      // edge, 90 units below its top.
      control.Height = 300;
      control.Width = 600;

      _workSpace.Children.Add( control );

      Canvas.SetLeft( control, 0 );
      Canvas.SetTop( control, 90 );
    }

    /// <summary>
    /// Compares the exact runtime type, so a subclass of the requested type is not matched; returns
    /// the first match in child order, or null when none matches.
    /// </summary>
    public UserControl GetMainUI( System.Type type )
    {
      UserControl control = null;
      for( int index = 0; index < _workSpace.Children.Count; index++ )
      {
        if( _workSpace.Children[ index ].GetType() == type )
        {
          control = ( UserControl )_workSpace.Children[ index ];
          break;
        }
      }

      return control;
    }

    public void RemoveMainControl( UserControl control )
    {
      _workSpace.Children.Remove( control );
    }

    public void RemoveMainControls()
    {
      for( int index = 0; index < _workSpace.Children.Count; index++ )
      {
      }
    }
    #endregion

    #region Event Hooking
    private void _search_EnableOk( bool b )
    {
      _okButton.IsActive = b;
    }
    #endregion
  }

  public enum WizardNavigation
  {
    ConnectToDatabase,
    SelectStartingPoint,
    ConfigureStartPoint2
  }
}
