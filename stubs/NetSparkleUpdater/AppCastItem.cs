// Stand-in for NetSparkleUpdater's AppCastItem and UpdateInfo: one update of an appcast feed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NetSparkleUpdater.Enums;

namespace NetSparkleUpdater
{
    public class AppCastItem
    {
        public string Title { get; set; }
        public string Version { get; set; }
        public string ShortVersion { get; set; }
        public string DownloadLink { get; set; }
        public string DownloadSignature { get; set; }
        public long UpdateSize { get; set; }
        public string OperatingSystem { get; set; }
        /// <summary>The version running when the feed was read.</summary>
        public string AppVersionInstalled { get; set; }

        /// <summary>
        /// The items of an RSS appcast: title, and an enclosure with url, length and the
        /// sparkle-namespace version, shortVersionString, edSignature and os (attributes of the
        /// enclosure or elements of the item). Items without version or url, or for another OS, are left out.
        /// </summary>
        internal static IEnumerable<AppCastItem> Parse(XDocument feed, string installedVersion)
        {
            foreach (var item in feed.Descendants("item"))
            {
                var enclosure = item.Element("enclosure");
                string Sparkle(string name) =>
                    enclosure?.Attributes().FirstOrDefault(a => a.Name.LocalName == name && a.Name.Namespace != XNamespace.None)?.Value
                    ?? item.Elements().FirstOrDefault(e => e.Name.LocalName == name && e.Name.Namespace != XNamespace.None)?.Value;

                var appCastItem = new AppCastItem
                {
                    Title = item.Element("title")?.Value,
                    Version = Sparkle("version"),
                    ShortVersion = Sparkle("shortVersionString"),
                    DownloadLink = enclosure?.Attribute("url")?.Value,
                    DownloadSignature = Sparkle("edSignature"),
                    UpdateSize = long.TryParse(enclosure?.Attribute("length")?.Value, out var length) ? length : 0,
                    OperatingSystem = Sparkle("os") ?? "windows",
                    AppVersionInstalled = installedVersion,
                };
                if (!string.IsNullOrEmpty(appCastItem.Version) && !string.IsNullOrEmpty(appCastItem.DownloadLink)
                    && appCastItem.OperatingSystem.Equals("windows", StringComparison.OrdinalIgnoreCase))
                {
                    yield return appCastItem;
                }
            }
        }
    }

    public class UpdateInfo
    {
        public UpdateInfo(UpdateStatus status, List<AppCastItem> updates = null)
        {
            Status = status;
            Updates = updates ?? new List<AppCastItem>();
        }

        public UpdateStatus Status { get; }

        /// <summary>Versions newer than the installed one, newest first.</summary>
        public List<AppCastItem> Updates { get; }
    }
}
