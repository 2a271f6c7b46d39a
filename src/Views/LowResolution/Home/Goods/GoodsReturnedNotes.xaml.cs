/*
 * WPF page whose content and behavior come entirely from its XAML markup.
 */
using SelsaVel.Models;
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.LowResolution.Home.Goods
{
    public partial class GoodsReturnedNotes : Page
    {
        public GoodsReturnedNotes()
        {
            // Loads the XAML; named controls exist only after this call.
            InitializeComponent();
        }
    }
}
