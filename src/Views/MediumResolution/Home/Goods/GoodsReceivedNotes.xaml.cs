using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.MediumResolution.Home.Goods {
    /// <summary>
    /// Interaction logic for GoodsReceivedNotes.xaml
    /// </summary>
    public partial class GoodsReceivedNotes : Page {
        /// <summary>
        /// InitializeComponent loads GoodsReceivedNotes.xaml; named elements stay null until this
        /// call runs.
        /// </summary>
        public GoodsReceivedNotes() { InitializeComponent(); }
    }
}
