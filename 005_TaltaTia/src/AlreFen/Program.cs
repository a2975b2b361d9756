using System;
using System.Threading;
using System.Windows.Forms;

namespace AlreFen
{
    internal static class Program
    {
        /// <summary>
        /// Joins the meeting given by the arguments (SDK key, SDK secret, meeting link) and runs the
        /// message loop that the SDK's callbacks arrive on; the SDK ends it with Application.Exit.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            new TaltaTia.SDK().JoinMeeting(args[0], args[1], args[2]);
            Application.Run();
        }
    }
}
