using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.MediumResolution.Home.Goods {
    /// <summary>
    /// Interaction logic for GoodsReturnedNotes.xaml
    /// </summary>
    public partial class GoodsReturnedNotes : Page {
        /// <summary>
        /// Builds the page from GoodsReturnedNotes.xaml; keep any added setup after this call.
        /// </summary>
        public GoodsReturnedNotes() { InitializeComponent(); }
    }
}
