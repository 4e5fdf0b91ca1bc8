using System.IO;
using System.Windows;
using System.Windows.Controls;
using FENLEVIA.BusinessObjects;

namespace FENLEVIA.Dialogs
{
  /// <summary>
  /// Interaction logic for FileView.xaml: the folder to scan, kept as the SearchPath preference
  /// that IndexEngine.CrawlStart reads.
  /// </summary>
  public partial class FileView : UserControl
  {
    #region Constructor
    public FileView()
    {
      InitializeComponent();

      foreach( string drive in Directory.GetLogicalDrives() )
      {
        _tree.Items.Add( MakeNode( drive, drive ) );
      }

      UserPreferenceCollection upc = new UserPreferenceCollection();
      upc.GetUserPreferenceByKey( "SearchPath" );
      if( upc.Count > 0 )
      {
        _path.Text = upc[ 0 ].UserPreferenceValue;
      }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// A node holds one empty placeholder child until it is opened, so it shows as expandable.
    /// </summary>
    private TreeViewItem MakeNode( string header, string path )
    {
      TreeViewItem node = new TreeViewItem();
      node.Header = header;
      node.Tag = path;
      node.Items.Add( string.Empty );
      return node;
    }

    private void _tree_Expanded( object sender, RoutedEventArgs e )
    {
      TreeViewItem node = e.OriginalSource as TreeViewItem;
      if( node == null || node.Items.Count != 1 || node.Items[ 0 ] is TreeViewItem ) return;

      node.Items.Clear();
      try
      {
        foreach( string folder in Directory.GetDirectories( ( string )node.Tag ) )
        {
          node.Items.Add( MakeNode( Path.GetFileName( folder ), folder ) );
        }
      }
      catch{/* unreadable folders stay empty */}
    }

    private void _tree_SelectedItemChanged( object sender, RoutedPropertyChangedEventArgs<object> e )
    {
      TreeViewItem node = e.NewValue as TreeViewItem;
      if( node == null ) return;

      _path.Text = ( string )node.Tag;
      Preferences.Save( "SearchPath", _path.Text );
    }
    #endregion
  }
}
