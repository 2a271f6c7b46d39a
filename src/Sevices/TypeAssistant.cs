using System;
using System.Threading;

namespace SelsaVel.Sevices
{
    /// <summary>
    /// Debounces typing: each TextChanged() restarts the wait, and Idled fires once the text has stayed
    /// unchanged for the waiting time. Idled is raised on a timer thread; handlers marshal to the UI with Dispatcher.Invoke.
    /// </summary>
    public class TypeAssistant
    {
        public event EventHandler Idled;

        public int WaitingMilliSeconds { get; set; }

        private readonly Timer waitingTimer;

        /// <param name="Delay">The waiting time in milliseconds (named so because the High AddClaim passes it as "Delay: 500").</param>
        public TypeAssistant(int Delay = 600)
        {
            WaitingMilliSeconds = Delay;
            waitingTimer = new Timer(p => Idled?.Invoke(this, EventArgs.Empty));
        }

        public void TextChanged()
        {
            waitingTimer.Change(WaitingMilliSeconds, Timeout.Infinite);
        }
    }
}
