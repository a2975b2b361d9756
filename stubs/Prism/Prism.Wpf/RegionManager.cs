// Stand-in for the Prism library: RegionManager.RegionName, the attached property that ties a
// ContentControl (its active view) or an ItemsControl (its active views) to a named region.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Regions;

namespace Prism.Xaml
{
    public static class RegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, RegionNameChanged));

        public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

        private static void RegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is string name) || ContainerLocator.Container == null) return;
            var regionManager = (IRegionManager)ContainerLocator.Container.Resolve(typeof(IRegionManager));
            var region = regionManager.Regions[name];
            switch (d)
            {
                case ContentControl contentControl:
                    void Show() => contentControl.Content = region.ActiveViews.FirstOrDefault();
                    region.ActiveViews.CollectionChanged += (s, args) => Show();
                    Show();
                    break;
                case ItemsControl itemsControl:
                    // An ItemsControl shows only the active views here, so at most one, where
                    // Prism's ItemsControl region adapter binds ItemsSource to all the region's
                    // views.
                    itemsControl.ItemsSource = region.ActiveViews;
                    break;
            }
        }
    }
}
