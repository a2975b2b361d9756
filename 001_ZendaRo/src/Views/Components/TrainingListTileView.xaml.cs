using System.Windows.Controls;

namespace ZendaRo.Views.Components
{
    /// <summary>
    /// Interaction logic for TrainingListTileView.xaml
    /// </summary>
    public partial class TrainingListTileView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the XAML markup.
        /// </summary>
        public TrainingListTileView()
        {
            InitializeComponent();
        }
    }
}
