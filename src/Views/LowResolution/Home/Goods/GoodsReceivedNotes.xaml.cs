/*
 * Code-behind for a page whose only logic is loading the visual tree declared in its markup. It
 * defines no handlers or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SelsaVel.Views.LowResolution.Home.Goods
{
    /// <summary>
    /// Interaction logic for GoodsReceivedNotes.xaml
    /// </summary>
    public partial class GoodsReceivedNotes : System.Windows.Controls.Page
    {
        public GoodsReceivedNotes()
        {
            InitializeComponent();
        }
    }
}
