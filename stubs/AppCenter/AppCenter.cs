// Stand-in for the AppCenter telemetry service (Microsoft.AppCenter, .Analytics, .Crashes):
// it sends nothing and writes one line to Debug per call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// The app secret is ignored and no service starts here; the real AppCenter.Start
        /// configures the SDK with that secret.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Debug.WriteLine("AppCenter.Start: " + string.Join(", ", services.Select(s => s.Name)));
        }

        public static void SetUserId(string userId)
        {
            Debug.WriteLine("AppCenter.SetUserId: " + userId);
        }

        internal static string Format(IDictionary<string, string> properties)
        {
            return properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Debug.WriteLine("Analytics.TrackEvent: " + name + AppCenter.Format(properties));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Debug.WriteLine("Crashes.TrackError: " + exception?.Message + AppCenter.Format(properties));
        }
    }
}
