using System.Windows.Controls;

namespace FENLEVIA.Toolbar
{
    /// <summary>
    /// Interaction logic for HelpButton.xaml: the toolbar's help button; ToolBar handles its MouseDown.
    /// </summary>
    public partial class HelpButton : UserControl
    {
        public HelpButton()
        {
            InitializeComponent();
        }
    }
}
