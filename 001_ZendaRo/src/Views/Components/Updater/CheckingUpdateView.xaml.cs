using System.Windows.Controls;

namespace ZendaRo.Views.Components.Updater
{
    /// <summary>
    /// Interaction logic for CheckingUpdateView.xaml
    /// </summary>
    public partial class CheckingUpdateView : UserControl
    {
        public CheckingUpdateView()
        {
            InitializeComponent();
        }
    }
}
