// Stand-in for the Prism library: region navigation (INavigationAware, NavigationContext,
// NavigationParameters, the navigation service and its journal).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Prism.Regions
{
    public interface INavigationAware
    {
        /// <summary>True when this view may be reused for the navigation; else a new view is made.</summary>
        bool IsNavigationTarget(NavigationContext navigationContext);
        void OnNavigatedTo(NavigationContext navigationContext);
        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value) => entries.Add(new KeyValuePair<string, object>(key, value));

        /// <summary>The value under key, null when missing.</summary>
        public object this[string key] => entries.FirstOrDefault(e => e.Key == key).Value;

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => entries.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NavigationContext
    {
        public NavigationContext(IRegionNavigationService navigationService, Uri uri, NavigationParameters parameters)
        {
            NavigationService = navigationService;
            Uri = uri;
            Parameters = parameters ?? new NavigationParameters();
        }

        public IRegionNavigationService NavigationService { get; }
        public Uri Uri { get; }
        public NavigationParameters Parameters { get; }
    }

    public interface IRegionNavigationJournalEntry
    {
        Uri Uri { get; }
        NavigationParameters Parameters { get; }
    }

    public interface IRegionNavigationJournal
    {
        IRegionNavigationJournalEntry CurrentEntry { get; }
        bool CanGoBack { get; }
        /// <summary>
        /// There is no forward history here: Prism's GoForward, CanGoForward and Clear are absent,
        /// and GoBack drops the current entry.
        /// </summary>
        void GoBack();
    }

    public interface IRegionNavigationService
    {
        IRegion Region { get; }
        IRegionNavigationJournal Journal { get; }
        void RequestNavigate(string source, NavigationParameters parameters = null);
    }

    internal class RegionNavigationJournalEntry : IRegionNavigationJournalEntry
    {
        public Uri Uri { get; set; }
        public NavigationParameters Parameters { get; set; }
    }

    internal class RegionNavigationJournal : IRegionNavigationJournal
    {
        private readonly Stack<IRegionNavigationJournalEntry> back = new Stack<IRegionNavigationJournalEntry>();
        private readonly RegionNavigationService service;

        public RegionNavigationJournal(RegionNavigationService service) => this.service = service;

        public IRegionNavigationJournalEntry CurrentEntry { get; private set; }
        public bool CanGoBack => back.Count > 0;

        internal void Record(IRegionNavigationJournalEntry entry)
        {
            if (CurrentEntry != null) back.Push(CurrentEntry);
            CurrentEntry = entry;
        }

        /// <summary>Navigates to the previous entry with its parameters; the current one is dropped.</summary>
        public void GoBack()
        {
            if (!CanGoBack) return;
            var entry = back.Peek();
            service.Navigate(entry.Uri, entry.Parameters, () =>
            {
                back.Pop();
                CurrentEntry = entry;
            });
        }
    }

    public class RegionNavigationService : IRegionNavigationService
    {
        private readonly RegionNavigationJournal journal;
        private readonly Func<string, object> createView;

        public RegionNavigationService(IRegion region, Func<string, object> createView)
        {
            Region = region;
            this.createView = createView;
            journal = new RegionNavigationJournal(this);
        }

        public IRegion Region { get; }
        public IRegionNavigationJournal Journal => journal;

        public void RequestNavigate(string source, NavigationParameters parameters = null)
        {
            var uri = new Uri(source, UriKind.RelativeOrAbsolute);
            var entry = new RegionNavigationJournalEntry { Uri = uri, Parameters = parameters ?? new NavigationParameters() };
            Navigate(uri, entry.Parameters, () => journal.Record(entry));
        }

        /// <summary>
        /// Reuses a view of the region named source whose IsNavigationTarget agrees, else makes a new
        /// one; calls OnNavigatedFrom on the active views, activates the target, records the journal
        /// (onNavigated), then calls OnNavigatedTo.
        /// </summary>
        internal bool Navigate(Uri uri, NavigationParameters parameters, Action onNavigated)
        {
            var context = new NavigationContext(this, uri, parameters);
            // The whole source string is taken as the view name here, so a query such as ?id=1 is
            // not split off into parameters as Prism does.
            string name = uri.OriginalString;
            var view = Region.Views.FirstOrDefault(v =>
                (v.GetType().Name == name || v.GetType().FullName == name)
                && NavigationAware(v).All(aware => aware.IsNavigationTarget(context)));
            if (view == null)
            {
                try
                {
                    view = createView(name);
                }
                catch (Exception e)
                {
                    // A failure here is only traced and then returns false. Prism reports it
                    // through the navigation callback's result and the NavigationFailed event.
                    Trace.TraceError("Navigation to '{0}' in region '{1}' failed: {2}", name, Region.Name, e.Message);
                }
                if (view == null) return false;
            }

            foreach (var active in Region.ActiveViews)
                foreach (var aware in NavigationAware(active)) aware.OnNavigatedFrom(context);

            if (!Region.Views.Contains(view)) Region.Add(view);
            // Views that are navigated away from stay in the region here. Prism removes
            // deactivated views that declare through IRegionMemberLifetime that they should not be
            // kept alive.
            Region.Activate(view);
            onNavigated();

            foreach (var aware in NavigationAware(view)) aware.OnNavigatedTo(context);
            return true;
        }

        // The view itself and its DataContext (read by reflection, so no WPF type is needed).
        private static IEnumerable<INavigationAware> NavigationAware(object view)
        {
            var dataContext = view.GetType().GetProperty("DataContext")?.GetValue(view);
            return new[] { view, dataContext }.OfType<INavigationAware>().Distinct();
        }
    }
}
