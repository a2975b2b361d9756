using System;
using System.Windows.Threading;

namespace ZendaRo.Util
{
    public class DebounceDispatcher
    {
        private DispatcherTimer timer;
        /// <summary>
        /// Starts a year in the past so the first call always runs the action immediately.
        /// </summary>
        private DateTime timerReset { get; set; } = DateTime.UtcNow.AddYears(-1);

        /// <summary>
        /// Diebouncer utility to block an 'event' call lets say typing in a textbox
        /// for 500ms or so. Accepts an Action operation that can be
        /// used with lambda closures.
        /// </summary>
        /// <param name="interval">Timeout in milliseconds</param> 
        /// <param name="action">Action<object> to fire when debounced event fires</object></param>
        /// <param name="param">optional parameter</param>
        /// <param name="priority"></param> 
        /// <param name="disp">optional dispatcher. If not passed or null CurrentDispatcher is used.</param>
        public void Throttle(int interval, Action<object> action,
            object param = null,
            DispatcherPriority priority = DispatcherPriority.ApplicationIdle, Dispatcher disp = null)
        {
            // kill pending timer and pending ticks
            timer?.Stop();
            timer = null;

            if (disp == null)
                disp = Dispatcher.CurrentDispatcher;

            var curTime = DateTime.UtcNow;

            // if timeout is not up yet - adjust timeout to fire 
            // with potentially new Action parameters           
            if (curTime.Subtract(timerReset).TotalMilliseconds < interval)
                interval -= (int)curTime.Subtract(timerReset).TotalMilliseconds;
            else
            {
                // if timeout already passed perform the action now; no timer is needed then
                action.Invoke(param);
                timerReset = curTime;
                return;
            }

            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval),
                priority,
                (s, e) =>
                {
                    // A timer replaced by a later call has timer set to null or to the new
                    // instance; this check skips ticks once the field is cleared.
                    if (timer == null)
                        return;

                    timer?.Stop();
                    timer = null;
                    action.Invoke(param);
                    timerReset = curTime;
                }, disp);

            timer.Start();
        }
    }
}
