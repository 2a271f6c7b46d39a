using System;

namespace SelsaVel.Auxiliary.Configuration
{
    /// <summary>
    /// How long a notification window stays open.
    /// </summary>
    public class NotificationConfiguration
    {
        public TimeSpan DisplayDuration { get; set; } = TimeSpan.FromSeconds(5);
    }
}
