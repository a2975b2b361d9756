/*
 * Code-behind for an updater screen; the constructor only loads the control's XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace ZendaRo.Views.Components.Updater
{
    /// <summary>
    /// Interaction logic for InstallingUpdateView.xaml
    /// </summary>
    public partial class InstallingUpdateView : UserControl
    {
        public InstallingUpdateView()
        {
            InitializeComponent();
        }
    }
}
