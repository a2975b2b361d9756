// Stand-in for the Prism library: the region manager and its regions. Views are plain objects;
// a region shows one active view at a time (Prism.Wpf puts it into the control that names it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Prism.Ioc;

namespace Prism.Regions
{
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    public interface IRegion
    {
        string Name { get; }
        IViewsCollection Views { get; }
        IViewsCollection ActiveViews { get; }
        IRegionNavigationService NavigationService { get; }
        IRegionManager Add(object view);
        IRegionManager Add(object view, string viewName);
        object GetView(string viewName);
        void Activate(object view);
        void Deactivate(object view);
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        /// <summary>The region of that name; it is made when first asked for.</summary>
        IRegion this[string regionName] { get; }
        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
        void RequestNavigate(string regionName, string source);
        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);
    }

    /// <summary>A live, read-only view of a list: enumerating takes a copy, so callers may change the region meanwhile.</summary>
    internal class ViewsCollection : IViewsCollection
    {
        private readonly List<object> items;

        public ViewsCollection(List<object> items) => this.items = items;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool Contains(object value) => items.Contains(value);
        public IEnumerator<object> GetEnumerator() => items.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Every change is reported here as a Reset with no items, where Prism's ViewsCollection
        /// reports Add and Remove with the views concerned.
        /// </summary>
        internal void RaiseReset() => CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public class Region : IRegion
    {
        private readonly List<object> views = new List<object>();
        private readonly List<object> activeViews = new List<object>();
        private readonly Dictionary<string, object> namedViews = new Dictionary<string, object>();
        private readonly ViewsCollection viewsCollection;
        private readonly ViewsCollection activeViewsCollection;

        public Region(string name, IRegionManager regionManager, Func<string, object> createView)
        {
            Name = name;
            RegionManager = regionManager;
            viewsCollection = new ViewsCollection(views);
            activeViewsCollection = new ViewsCollection(activeViews);
            NavigationService = new RegionNavigationService(this, createView);
        }

        public string Name { get; }
        public IRegionManager RegionManager { get; }
        public IViewsCollection Views => viewsCollection;
        public IViewsCollection ActiveViews => activeViewsCollection;
        public IRegionNavigationService NavigationService { get; }

        public IRegionManager Add(object view) => Add(view, null);

        /// <summary>Adds the view (a name may be given once); the first view of a region with no active view becomes active.</summary>
        public IRegionManager Add(object view, string viewName)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            if (viewName != null)
            {
                if (namedViews.ContainsKey(viewName))
                    throw new InvalidOperationException($"Region '{Name}' already has a view named '{viewName}'.");
                namedViews[viewName] = view;
            }
            // A view already in the region is quietly kept once here, where Prism's Region throws
            // InvalidOperationException on adding the same view again.
            if (!views.Contains(view))
            {
                views.Add(view);
                viewsCollection.RaiseReset();
            }
            if (activeViews.Count == 0) Activate(view);
            return RegionManager;
        }

        public object GetView(string viewName) => viewName != null && namedViews.TryGetValue(viewName, out var view) ? view : null;

        /// <summary>Makes the view the region's only active view.</summary>
        public void Activate(object view)
        {
            if (!views.Contains(view)) throw new ArgumentException($"The view is not in region '{Name}'.", nameof(view));
            if (activeViews.Count == 1 && activeViews[0] == view) return;
            activeViews.Clear();
            activeViews.Add(view);
            activeViewsCollection.RaiseReset();
        }

        public void Deactivate(object view)
        {
            if (activeViews.Remove(view)) activeViewsCollection.RaiseReset();
        }
    }

    public class RegionManager : IRegionManager
    {
        private readonly IContainerProvider container;
        private readonly RegionCollection regions;
        private readonly Dictionary<string, List<Type>> registeredViews = new Dictionary<string, List<Type>>();

        /// <summary>Views are made through the container: by type, and by name for navigation targets.</summary>
        public RegionManager(IContainerProvider container = null)
        {
            this.container = container;
            regions = new RegionCollection(this);
        }

        public IRegionCollection Regions => regions;

        /// <summary>The view is made and added when the region exists (at once if it does already).</summary>
        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (!registeredViews.TryGetValue(regionName, out var types)) registeredViews[regionName] = types = new List<Type>();
            types.Add(viewType);
            if (regions.ContainsRegionWithName(regionName)) regions[regionName].Add(CreateView(viewType));
            return this;
        }

        public void RequestNavigate(string regionName, string source) => RequestNavigate(regionName, source, null);

        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            Regions[regionName].NavigationService.RequestNavigate(source, navigationParameters);
        }

        private object CreateView(Type viewType) => container != null ? container.Resolve(viewType) : Activator.CreateInstance(viewType);

        // A navigation target registered by name (RegisterForNavigation).
        private object CreateView(string name)
        {
            if (container == null) throw new InvalidOperationException("No container to make view '" + name + "'.");
            return container.Resolve(typeof(object), name);
        }

        private class RegionCollection : IRegionCollection
        {
            private readonly RegionManager manager;
            private readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

            public RegionCollection(RegionManager manager) => this.manager = manager;

            /// <summary>
            /// An unknown name makes a new region here, where Prism's RegionCollection indexer
            /// throws KeyNotFoundException for a region that no control or call has added.
            /// </summary>
            public IRegion this[string regionName]
            {
                get
                {
                    if (regions.TryGetValue(regionName, out var region)) return region;
                    region = new Region(regionName, manager, manager.CreateView);
                    regions[regionName] = region;
                    if (manager.registeredViews.TryGetValue(regionName, out var types))
                        foreach (var type in types) region.Add(manager.CreateView(type));
                    return region;
                }
            }

            public bool ContainsRegionWithName(string regionName) => regions.ContainsKey(regionName);
            public IEnumerator<IRegion> GetEnumerator() => regions.Values.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
