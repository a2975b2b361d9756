/*
 * Code-behind for another updater screen, whose constructor does nothing beyond loading its XAML
 * content.
 */
using System.Windows.Controls;

namespace ZendaRo.Views.Components.Updater
{
    /// <summary>
    /// Interaction logic for UpdateAvailableView.xaml
    /// </summary>
    public partial class UpdateAvailableView : UserControl
    {
        public UpdateAvailableView()
        {
            InitializeComponent();
        }
    }
}
