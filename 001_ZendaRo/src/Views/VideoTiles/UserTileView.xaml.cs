using System.Windows.Controls;

namespace ZendaRo.Views.VideoTiles
{
    /// <summary>
    /// Interaction logic for UserTileView.xaml
    /// </summary>
    public partial class UserTileView : UserControl
    {
        public UserTileView()
        {
            InitializeComponent();
        }
    }
}
