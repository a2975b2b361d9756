using System.Windows.Controls;

namespace ZendaRo.Views.VideoTiles
{
    /// <summary>
    /// Interaction logic for ActiveTileView.xaml
    /// </summary>
    public partial class ActiveTileView : UserControl
    {
        public ActiveTileView()
        {
            InitializeComponent();
        }
    }
}
