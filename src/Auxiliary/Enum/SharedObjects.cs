namespace SelsaVel.Auxiliary.Enum
{
    /// <summary>
    /// Values the pages share.
    /// </summary>
    public static class SharedObjects
    {
        /// <summary>
        /// How long a search box waits after the last key before it searches, in milliseconds (the other pages pass 500).
        /// </summary>
        public const int delayInterval = 500;
    }
}
