// Stand-in for MaterialDesignThemes.Wpf's DialogHost (package not served here): a ContentControl
// that, while IsOpen, shows DialogContent on a card over a dimmed copy of its Content. Its look is
// in Themes/Generic.xaml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public class DialogHost : ContentControl
    {
        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(
            nameof(DialogContent), typeof(object), typeof(DialogHost), new PropertyMetadata(null));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(DialogHost),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((DialogHost)d).OnIsOpenChanged((bool)e.NewValue)));

        private static readonly List<DialogHost> LoadedHosts = new List<DialogHost>();

        private TaskCompletionSource<object> _closed;

        static DialogHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogHost), new FrameworkPropertyMetadata(typeof(DialogHost)));
        }

        public DialogHost()
        {
            Loaded += (s, e) => LoadedHosts.Add(this);
            Unloaded += (s, e) => LoadedHosts.Remove(this);
        }

        public object DialogContent
        {
            get => GetValue(DialogContentProperty);
            set => SetValue(DialogContentProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        // Shows the content in a loaded DialogHost (the one in the active window, if any); the task
        // ends when that dialog is closed (IsOpen = false).
        public static Task<object> Show(object content)
        {
            DialogHost host = LoadedHosts.FirstOrDefault(h => Window.GetWindow(h)?.IsActive == true)
                ?? LoadedHosts.FirstOrDefault();
            if (host == null)
                throw new InvalidOperationException("No loaded DialogHost to show the dialog in.");
            if (host.IsOpen)
                throw new InvalidOperationException("The DialogHost is already open.");

            host.DialogContent = content;
            host.IsOpen = true;
            return host._closed.Task;
        }

        private void OnIsOpenChanged(bool isOpen)
        {
            if (isOpen)
            {
                _closed = new TaskCompletionSource<object>();
            }
            else
            {
                _closed?.TrySetResult(null);
                _closed = null;
            }
        }
    }
}
