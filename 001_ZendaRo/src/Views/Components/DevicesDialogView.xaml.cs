using System.Windows.Controls;

namespace ZendaRo.Views.Components
{
    /// <summary>
    /// Interaction logic for DevicesDialogView.xaml
    /// </summary>
    public partial class DevicesDialogView : UserControl
    {
        public DevicesDialogView()
        {
            InitializeComponent();
        }
    }
}
