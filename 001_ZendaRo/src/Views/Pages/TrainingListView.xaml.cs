using System.Windows.Controls;

namespace ZendaRo.Views.Pages
{
    /// <summary>
    /// Interaction logic for TrainingListView.xaml
    /// </summary>
    public partial class TrainingListView : UserControl
    {
        /// <summary>
        /// The view has no code-behind logic; its behaviour lives in the XAML and its data context.
        /// </summary>
        public TrainingListView()
        {
            InitializeComponent();
        }
    }
}
