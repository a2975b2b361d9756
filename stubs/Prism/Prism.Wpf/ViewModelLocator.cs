// Stand-in for the Prism library: ViewModelLocator.AutoWireViewModel, which sets a view's
// DataContext to its view model made by the container.
using System.ComponentModel;
using System.Windows;
using Prism.Ioc;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false, AutoWireViewModelChanged));

        public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue || DesignerProperties.GetIsInDesignMode(d) || !(d is FrameworkElement view)) return;
            var viewModelType = ViewModelLocationProvider.GetViewModelType(view.GetType());
            if (viewModelType != null && ContainerLocator.Container != null)
                view.DataContext = ContainerLocator.Container.Resolve(viewModelType);
        }
    }
}
