using System.Windows.Controls;

namespace ZendaRo.Views.Components
{
    /// <summary>
    /// Interaction logic for LogoutDialogView.xaml
    /// </summary>
    public partial class LogoutDialogView : UserControl
    {
        /// <summary>
        /// The view has no code-behind logic; its behaviour lives in the XAML.
        /// </summary>
        public LogoutDialogView()
        {
            InitializeComponent();
        }
    }
}
