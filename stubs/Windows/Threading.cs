// Stand-in for Windows.System.Threading (UWP): a periodic thread-pool timer, over System.Threading.Timer.
using System;
using System.Threading;

namespace Windows.System.Threading
{
    public delegate void TimerElapsedHandler(ThreadPoolTimer timer);

    public sealed class ThreadPoolTimer
    {
        private Timer _timer;

        public static ThreadPoolTimer CreatePeriodicTimer(TimerElapsedHandler handler, TimeSpan period)
        {
            ThreadPoolTimer timer = new ThreadPoolTimer();
            timer._timer = new Timer((state) => handler(timer), null, period, period);
            return timer;
        }

        public void Cancel()
        {
            this._timer.Dispose();
        }
    }
}
