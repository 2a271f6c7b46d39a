using System.Windows;

namespace SelsaVel
{
    /// <summary>
    /// The login window: its frame shows the login pages of the chosen resolution.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // High screens use the Medium login pages.
            if (App.Resolution == "LowResolution")
                mainFrame.Navigate(new Views.LowResolution.Account.SendOTP());
            else
                mainFrame.Navigate(new Views.MediumResolution.Account.SendOTP());
        }
    }
}
