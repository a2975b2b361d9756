/*
 * Dialog control that is its own DataContext. IsHost is set before the XAML loads, so its bindings
 * read that value.
 */
using System.Windows.Controls;

namespace ZendaRo.Views.Components
{
    /// <summary>
    /// Interaction logic for ExitTrainingDialogView.xaml
    /// </summary>
    public partial class ExitTrainingDialogView : UserControl
    {
        public ExitTrainingDialogView(bool isHost)
        {
            IsHost = isHost;
            InitializeComponent();
            DataContext = this;
        }

        public bool IsHost { get; set; }
    }
}
