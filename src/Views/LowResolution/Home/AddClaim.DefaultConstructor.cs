/*
 * Constructs the AddClaim page, loading only the content its markup defines.
 */
namespace SelsaVel.Views.LowResolution.Home
{
    using SelsaVel.Models;
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        public AddClaim()
        {
            // Loads the markup, so named controls stay null until this call returns.
            this.InitializeComponent();
        }
    }
}
