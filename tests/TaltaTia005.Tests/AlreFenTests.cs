/*
 * Starts AlreFen.exe as a child process with a key, a secret and a meeting link, and reads its
 * standard error to follow what it does. With a valid key, the process must reach the in-meeting
 * status and keep running. With an empty key, it must exit on its own after logging the failed
 * authentication and no join.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace TaltaTia.Tests
{
    /// <summary>Runs AlreFen.exe as its users do (under Mono off Windows; a display is needed).</summary>
    public class AlreFenTests
    {
        private static Process Start(string key)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlreFen.exe");
            var args = $"{key} secret https://zoom.us/j/123456789";
            // The Mono.Runtime type exists only under Mono, which then has to host the exe itself,
            // with the exe's path as its first argument.
            var mono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(mono ? "mono" : exe, mono ? $"\"{exe}\" {args}" : args)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            return Process.Start(info);
        }

        [Fact]
        public void JoinsTheMeetingFromItsArgumentsAndStaysInIt()
        {
            using (var alreFen = Start("key"))
            {
                string line;
                // The loop stops at end of stream, which gives a null line, or at the first line
                // that reports the in-meeting status.
                while ((line = alreFen.StandardError.ReadLine()) != null && !line.EndsWith("MEETING_STATUS_INMEETING"))
                {
                }

                Assert.NotNull(line);
                // A false result means the process was still running 2 seconds after joining, so
                // it has to be killed here.
                Assert.False(alreFen.WaitForExit(2000));
                alreFen.Kill();
            }
        }

        [Fact]
        public void EndsByItselfWhenAuthenticationFails()
        {
            // The two quote characters reach the child's command line as an empty first argument,
            // which the SDK rejects as an empty key.
            using (var alreFen = Start("\"\""))
            {
                // Reading starts before the wait, so a full stderr pipe cannot block the child
                // while the test waits for it to exit.
                var log = alreFen.StandardError.ReadToEndAsync();
                Assert.True(alreFen.WaitForExit(20000));
                Assert.Contains("SDKAuth -> AUTHRET_KEYORSECRETEMPTY", log.Result);
                Assert.DoesNotContain("Join meeting", log.Result);
            }
        }
    }
}
