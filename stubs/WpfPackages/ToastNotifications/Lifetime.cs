// Stand-in for the ToastNotifications package (not served here): how long a toast stays and how
// many may be open at once.
using System;

namespace ToastNotifications.Lifetime
{
    public interface INotificationsLifetimeSupervisor
    {
        TimeSpan NotificationLifetime { get; }

        int MaximumCount { get; }
    }

    public class TimeAndCountBasedLifetimeSupervisor : INotificationsLifetimeSupervisor
    {
        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            if (notificationLifetime <= TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(notificationLifetime));
            if (maximumNotificationCount.Count < 1)
                throw new ArgumentOutOfRangeException(nameof(maximumNotificationCount));

            NotificationLifetime = notificationLifetime;
            MaximumCount = maximumNotificationCount.Count;
        }

        public TimeSpan NotificationLifetime { get; }

        public int MaximumCount { get; }
    }

    public struct MaximumNotificationCount
    {
        private MaximumNotificationCount(int count)
        {
            Count = count;
        }

        public int Count { get; }

        /// <summary>
        /// This stub offers no unlimited count, while the ToastNotifications package also has
        /// MaximumNotificationCount.UnlimitedNotifications().
        /// </summary>
        public static MaximumNotificationCount FromCount(int count)
        {
            if (count < 1)
                throw new ArgumentOutOfRangeException(nameof(count), "At least one notification must be allowed.");
            return new MaximumNotificationCount(count);
        }
    }
}
