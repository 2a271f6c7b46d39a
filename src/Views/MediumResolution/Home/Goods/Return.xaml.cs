using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.MediumResolution.Home.Goods {
    /// <summary>
    /// Interaction logic for Return.xaml
    /// </summary>
    public partial class Return : Page {
        /// <summary>
        /// Loads Return.xaml first, so fields declared in markup exist afterwards.
        /// </summary>
        public Return() { InitializeComponent(); }
    }
}
