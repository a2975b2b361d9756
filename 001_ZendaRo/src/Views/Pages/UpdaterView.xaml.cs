using System.Windows.Controls;

namespace ZendaRo.Views.Pages
{
    /// <summary>
    /// Interaction logic for UpdaterView.xaml
    /// </summary>
    public partial class UpdaterView : UserControl
    {
        public UpdaterView()
        {
            InitializeComponent();
        }
    }
}
