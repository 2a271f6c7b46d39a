using System;

namespace SelsaVel.Sevices
{
    public partial class AutoClosingMessageBox
    {
        /// <summary>
        /// The timeout is over: the message box with this caption is closed.
        /// </summary>
        void OnTimerElapsed(object state)
        {
            // "#32770" is the Win32 dialog window class that message boxes use, and the caption
            // narrows the match to this box.
            IntPtr mbWnd = FindWindow("#32770", _caption);
            if (mbWnd != IntPtr.Zero)
            {
                SendMessage(mbWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
            // Disposed whether or not a window was found, so the timer closes at most once.
            _timeoutTimer.Dispose();
        }
    }
}
