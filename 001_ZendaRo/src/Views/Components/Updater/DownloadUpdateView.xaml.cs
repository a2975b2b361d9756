using System.Windows.Controls;

namespace ZendaRo.Views.Components.Updater
{
    /// <summary>
    /// Interaction logic for DownloadUpdateView.xaml
    /// </summary>
    public partial class DownloadUpdateView : UserControl
    {
        public DownloadUpdateView()
        {
            InitializeComponent();
        }
    }
}
