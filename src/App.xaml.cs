using System.Linq;
using System.Windows;
using SelsaVel.Sevices;
using SelsaVel.SqlLiteDB;

namespace SelsaVel
{
    public partial class App : Application
    {
        /// <summary>
        /// The screen variant the pages come from: "LowResolution", "MediumResolution" or "HighResolution",
        /// chosen once at start-up from the screen width, with the widths NotificationService uses.
        /// </summary>
        public static string Resolution { get; private set; }

        private readonly SingleInstanceService _singleInstance = new SingleInstanceService();

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (!_singleInstance.IsFirstInstance())
            {
                // The first instance gets this start's arguments; this one ends.
                return;
            }
            _singleInstance.OnArgumentsReceived = args => Dispatcher.Invoke(() => Windows.OfType<Window>().FirstOrDefault()?.Activate());

            SQLiteDBContext.CreateDatabase();

            double width = SystemParameters.PrimaryScreenWidth;
            if (width > 1900)
                Resolution = "HighResolution";
            else if (width > 1500 && width < 1900)
                Resolution = "MediumResolution";
            else
                Resolution = "LowResolution";

            MainWindow = new MainWindow();
            MainWindow.Show();
        }
    }
}
