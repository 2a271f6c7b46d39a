using System.Windows.Controls;

namespace SelsaVel.Views.HighResolution.Home.Goods
{
    /// <summary>
    /// Interaction logic for Return.xaml
    /// </summary>
    public partial class Return : Page
    {
        public Return()
        {
            // Keep this first in the constructor so XAML-named controls exist afterwards.
            InitializeComponent();
        }
    }
}
