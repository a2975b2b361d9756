/*
 * Helpers that report a message or a faulted task to App Center crash tracking, and set the
 * Windows thread execution state so the system and display stay awake or may sleep again.
 */
using Microsoft.AppCenter.Crashes;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using ZendaRo.Services;

namespace ZendaRo.Util
{
    public static class TaskUtil
    {
        /// <summary>
        /// Flag values for the Win32 SetThreadExecutionState call, combined with bitwise OR.
        /// </summary>
        [Flags]
        private enum ExecutionState : uint
        {
            EsAwaymodeRequired = 0x00000040,
            EsContinuous = 0x80000000,
            EsDisplayRequired = 0x00000002,
            EsSystemRequired = 0x00000001
        }
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern ExecutionState SetThreadExecutionState(ExecutionState esFlags);

        public static void GenerateAppCenterError(string message)
        {
            try
            {
                // Throwing before tracking gives the exception a stack trace, which a newly
                // created, unthrown exception lacks.
                throw new Exception(message);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This catches all exceptions.")]
        public static async void FireAndForgetSafeAsync(this Task task, IErrorHandler handler = null)
        {
            try
            {
                // Because this method is async void, the caller continues at once; a fault is
                // caught here, sent to App Center, then passed to the handler if one is given.
                await task;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);

                handler?.HandleError(ex);
            }
        }

        public static void PreventSleep()
        {
            // EsContinuous keeps these requirements in force until the next call.
            SetThreadExecutionState(ExecutionState.EsContinuous | ExecutionState.EsSystemRequired | ExecutionState.EsDisplayRequired);
        }

        public static void AllowSleep()
        {
            // Passing EsContinuous alone clears the system and display requirements set by
            // PreventSleep.
            SetThreadExecutionState(ExecutionState.EsContinuous);
        }
    }
}
