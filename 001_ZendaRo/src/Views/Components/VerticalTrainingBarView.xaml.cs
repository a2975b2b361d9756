/*
 * User control whose code-behind adds no logic beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace ZendaRo.Views.Components
{
    /// <summary>
    /// Interaction logic for VerticalTrainingBarView.xaml
    /// </summary>
    public partial class VerticalTrainingBarView : UserControl
    {
        public VerticalTrainingBarView()
        {
            InitializeComponent();
        }
    }
}
