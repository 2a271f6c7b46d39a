namespace SelsaVel.Views.LowResolution.Home
{
    using SelsaVel.Models;
    using SelsaVel.Properties;
    using SelsaVel.Threads;
    using SelsaVel.Views.LowResolution.ClaimsFlow;
    using SelsaVel.Views.LowResolution.Login;
    using SelsaVel.Views.Desktop;
    using SelsaVel.Views.Mobile;
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        public AddClaim()
        {
            this.InitializeComponent();
        }
    }
}
