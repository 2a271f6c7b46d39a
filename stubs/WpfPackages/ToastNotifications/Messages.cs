// Stand-in for the ToastNotifications.Messages package (not served here): the three kinds of
// message SelsaVel shows, as extension methods on Notifier.
using System;
using ToastNotifications.Core;

namespace ToastNotifications.Messages
{
    /// <summary>
    /// Each extension rejects a null notifier, then hands its message and options to Notifier.Show
    /// with its own kind of toast.
    /// </summary>
    public static class ErrorExtensions
    {
        public static void ShowError(this Notifier notifier, string message, MessageOptions displayOptions)
        {
            if (notifier == null)
                throw new ArgumentNullException(nameof(notifier));
            notifier.Show(message, displayOptions, ToastKind.Error);
        }
    }

    public static class SuccessExtensions
    {
        public static void ShowSuccess(this Notifier notifier, string message, MessageOptions displayOptions)
        {
            if (notifier == null)
                throw new ArgumentNullException(nameof(notifier));
            notifier.Show(message, displayOptions, ToastKind.Success);
        }
    }

    public static class InformationExtensions
    {
        public static void ShowInformation(this Notifier notifier, string message, MessageOptions displayOptions)
        {
            if (notifier == null)
                throw new ArgumentNullException(nameof(notifier));
            notifier.Show(message, displayOptions, ToastKind.Information);
        }
    }
}
