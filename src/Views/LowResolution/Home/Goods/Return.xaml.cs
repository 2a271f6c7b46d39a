/*
 * WPF page with no logic beyond its XAML markup.
 */
using SelsaVel.Models;
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.LowResolution.Home.Goods
{
    public partial class Return : Page
    {
        public Return()
        {
            // Loads the XAML; named controls exist only after this call.
            InitializeComponent();
        }
    }
}
