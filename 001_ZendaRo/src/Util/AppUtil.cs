/*
 * Reports the executing assembly's version and resolves the brand name from application settings,
 * falling back to a fixed name when the setting holds either reserved value.
 */
using System.Reflection;
using ZendaRo.Properties;

namespace ZendaRo.Util
{
    public static class AppUtil
    {
        public static System.Version GetRunningVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        public static bool IsBranded()
        {
            return Settings.Default.BrandName != "_BrandName_" &&
                Settings.Default.BrandName != "Galsanor";
        }

        public static string BrandName()
        {
            if (!IsBranded()) 
                return "Galsanor";
            return Settings.Default.BrandName;
        }
    }
}
