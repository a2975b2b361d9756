/*
 * Holds a dialog's icon, title, text and button captions as properties that only the constructor
 * sets. The control is its own DataContext, so the XAML binds directly to these properties.
 */
using MaterialDesignThemes.Wpf;
using System.Windows.Controls;

namespace ZendaRo.Views.Components
{
    /// <summary>
    /// Interaction logic for TextDialog.xaml
    /// </summary>
    public partial class TextDialog : UserControl
    {
        public PackIconKind? IconKind { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public string AcceptText { get; private set; }
        public string CancelText { get; private set; }

        public TextDialog(
            string title,
            string text,
            string cancelText = "CANCEL",
            string acceptText = "OK",
            PackIconKind? iconKind = PackIconKind.InformationOutline)
        {
            Title = title;
            Text = text;
            CancelText = cancelText;
            AcceptText = acceptText;
            IconKind = iconKind;

            // The properties are assigned before InitializeComponent. They raise no change
            // notification, so their values are fixed once the bindings read them.
            InitializeComponent();
            DataContext = this;
        }
    }
}
