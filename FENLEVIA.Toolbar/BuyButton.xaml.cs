using System.Windows.Controls;

namespace FENLEVIA.Toolbar
{
    /// <summary>
    /// Interaction logic for BuyButton.xaml: the toolbar's buy button; ToolBar handles its MouseDown.
    /// </summary>
    public partial class BuyButton : UserControl
    {
        public BuyButton()
        {
            InitializeComponent();
        }
    }
}
