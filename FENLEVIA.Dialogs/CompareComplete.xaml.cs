/*
 * Holds the completion screen whose layout comes entirely from its XAML, with no behaviour added
 * in code.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENLEVIA.Dialogs
{
  /// <summary>
  /// Interaction logic for CompareComplete.xaml
  /// </summary>

  public partial class CompareComplete : UserControl
  {
    #region Constructor
    public CompareComplete()
    {
      InitializeComponent();
    }
    #endregion
  }
}
