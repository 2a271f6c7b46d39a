using System.Windows.Controls;

namespace SelsaVel.Views.HighResolution.Home.Goods
{
    /// <summary>
    /// Interaction logic for GoodsReturnedNotes.xaml
    /// </summary>
    public partial class GoodsReturnedNotes : Page
    {
        public GoodsReturnedNotes()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
