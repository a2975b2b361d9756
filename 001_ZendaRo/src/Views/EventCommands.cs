/*
 * Each event gets an attached property of type ICommand, and one handler is created together with
 * that property. The property callback attaches the handler to an element when a command is first
 * set on it. From then on, each raised event reads the element's current command, asks CanExecute
 * with the element, and runs Execute only if it agrees.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZendaRo.Views
{
    /// <summary>
    /// Attached properties that run a view model command when the element raises Loaded, Unloaded,
    /// SizeChanged or SelectionChanged. The element itself is the command parameter.
    /// </summary>
    public static class EventCommands
    {
        public static readonly DependencyProperty LoadedProperty = Register("Loaded", FrameworkElement.LoadedEvent);
        public static readonly DependencyProperty UnloadedProperty = Register("Unloaded", FrameworkElement.UnloadedEvent);
        public static readonly DependencyProperty SizeChangedProperty = Register("SizeChanged", FrameworkElement.SizeChangedEvent);
        public static readonly DependencyProperty SelectionChangedProperty = Register("SelectionChanged", Selector.SelectionChangedEvent);

        public static ICommand GetLoaded(DependencyObject d) => (ICommand)d.GetValue(LoadedProperty);
        public static void SetLoaded(DependencyObject d, ICommand value) => d.SetValue(LoadedProperty, value);
        public static ICommand GetUnloaded(DependencyObject d) => (ICommand)d.GetValue(UnloadedProperty);
        public static void SetUnloaded(DependencyObject d, ICommand value) => d.SetValue(UnloadedProperty, value);
        public static ICommand GetSizeChanged(DependencyObject d) => (ICommand)d.GetValue(SizeChangedProperty);
        public static void SetSizeChanged(DependencyObject d, ICommand value) => d.SetValue(SizeChangedProperty, value);
        public static ICommand GetSelectionChanged(DependencyObject d) => (ICommand)d.GetValue(SelectionChangedProperty);
        public static void SetSelectionChanged(DependencyObject d, ICommand value) => d.SetValue(SelectionChangedProperty, value);

        private static DependencyProperty Register(string name, RoutedEvent routedEvent)
        {
            // Declared before the lambda so the handler can capture it; it is assigned once
            // RegisterAttached returns, before any element can raise the event.
            DependencyProperty property = null;
            RoutedEventHandler handler = (sender, e) =>
            {
                // Bubbling events from child elements are not this element's own.
                if (e.OriginalSource != sender) return;
                // The command is read when the event fires, so a binding that changes the command
                // later takes effect without subscribing again.
                var command = ((DependencyObject)sender).GetValue(property) as ICommand;
                if (command != null && command.CanExecute(sender))
                {
                    command.Execute(sender);
                }
            };
            property = DependencyProperty.RegisterAttached(name, typeof(ICommand), typeof(EventCommands),
                new PropertyMetadata(null, (d, e) =>
                {
                    // The handler is added only when the value goes from null to a command, so
                    // replacing one command with another adds no second handler. Setting null does
                    // not unsubscribe; the handler then finds no command and does nothing. Targets
                    // that are not UIElements are ignored.
                    if (d is UIElement element && e.OldValue == null && e.NewValue != null)
                    {
                        element.AddHandler(routedEvent, handler);
                    }
                }));
            return property;
        }
    }
}
