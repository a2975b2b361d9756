// Stand-in for MaterialDesignThemes.Wpf's DialogHost: shows one dialog at a time over its own content.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);

    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);

    public class DialogOpenedEventArgs : EventArgs
    {
        public DialogOpenedEventArgs(DialogSession session) { Session = session; }

        public DialogSession Session { get; }
    }

    public class DialogClosingEventArgs : EventArgs
    {
        public DialogClosingEventArgs(DialogSession session, object parameter) { Session = session; Parameter = parameter; }

        public DialogSession Session { get; }

        /// <summary>The result the dialog closes with.</summary>
        public object Parameter { get; }
    }

    public class DialogSession
    {
        private readonly DialogHost owner;

        internal DialogSession(DialogHost owner) { this.owner = owner; }

        internal bool IsEnded { get; set; }

        public void Close() => Close(null);

        public void Close(object parameter)
        {
            if (!IsEnded)
            {
                owner.Dispatcher.Invoke(() => owner.CloseDialog(this, parameter));
            }
        }
    }

    public class DialogHost : ContentControl
    {
        /// <summary>Closes the open dialog; the command parameter is the dialog's result.</summary>
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand(nameof(CloseDialogCommand), typeof(DialogHost));

        /// <summary>
        /// IsOpen is read-only here and changes only through Show and closing. The real
        /// DialogHost.IsOpen can also be set, for example by a binding, to open or close the
        /// dialog.
        /// </summary>
        private static readonly DependencyPropertyKey IsOpenPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(IsOpen), typeof(bool), typeof(DialogHost), new PropertyMetadata(false));

        public static readonly DependencyProperty IsOpenProperty = IsOpenPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey DialogContentPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(DialogContent), typeof(object), typeof(DialogHost), new PropertyMetadata(null));

        public static readonly DependencyProperty DialogContentProperty = DialogContentPropertyKey.DependencyProperty;

        private static readonly List<DialogHost> LoadedHosts = new List<DialogHost>();

        private DialogSession session;
        private DialogClosingEventHandler closingHandler;
        private TaskCompletionSource<object> result;

        static DialogHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogHost), new FrameworkPropertyMetadata(typeof(DialogHost)));
        }

        public DialogHost()
        {
            Loaded += (s, e) => { lock (LoadedHosts) if (!LoadedHosts.Contains(this)) LoadedHosts.Add(this); };
            Unloaded += (s, e) => { lock (LoadedHosts) LoadedHosts.Remove(this); };
            CommandBindings.Add(new CommandBinding(CloseDialogCommand,
                (s, e) => { session?.Close(e.Parameter); e.Handled = true; },
                (s, e) => { e.CanExecute = session != null; e.Handled = true; }));
        }

        public bool IsOpen => (bool)GetValue(IsOpenProperty);

        public object DialogContent => GetValue(DialogContentProperty);

        /// <summary>
        /// Shows content in the one loaded DialogHost; the task ends with the result that closed it.
        /// </summary>
        public static Task<object> Show(object content, DialogOpenedEventHandler openedEventHandler = null, DialogClosingEventHandler closingEventHandler = null)
        {
            DialogHost[] hosts;
            lock (LoadedHosts) hosts = LoadedHosts.ToArray();
            if (hosts.Length != 1)
            {
                throw new InvalidOperationException(hosts.Length == 0 ? "No loaded DialogHost." : "More than one loaded DialogHost.");
            }

            var host = hosts[0];
            return host.Dispatcher.Invoke(() => host.ShowDialog(content, openedEventHandler, closingEventHandler));
        }

        private Task<object> ShowDialog(object content, DialogOpenedEventHandler openedEventHandler, DialogClosingEventHandler closingEventHandler)
        {
            if (session != null)
            {
                throw new InvalidOperationException("DialogHost is already open.");
            }

            session = new DialogSession(this);
            closingHandler = closingEventHandler;
            result = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            var task = result.Task;
            SetValue(DialogContentPropertyKey, content);
            SetValue(IsOpenPropertyKey, true);
            CommandManager.InvalidateRequerySuggested();
            openedEventHandler?.Invoke(this, new DialogOpenedEventArgs(session));
            return task;
        }

        internal void CloseDialog(DialogSession closing, object parameter)
        {
            if (closing != session || closing.IsEnded)
            {
                return;
            }

            closing.IsEnded = true;
            // The closing handler here cannot stop the close. In the real library,
            // DialogClosingEventArgs offers Cancel(), which keeps the dialog open.
            closingHandler?.Invoke(this, new DialogClosingEventArgs(closing, parameter));
            session = null;
            closingHandler = null;
            SetValue(IsOpenPropertyKey, false);
            SetValue(DialogContentPropertyKey, null);
            CommandManager.InvalidateRequerySuggested();
            result.TrySetResult(parameter);
        }
    }
}
