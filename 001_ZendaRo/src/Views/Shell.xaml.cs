/*
 * Main window code-behind: on closing, it passes the CancelEventArgs to the shell view model's
 * WindowClosingCommand, which may set Cancel, before base handling runs.
 */
using System.ComponentModel;
using System.Windows;
using ZendaRo.ViewModels;

namespace ZendaRo.Views
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : Window
    {
        public Shell()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            (DataContext as ShellViewModel)?.WindowClosingCommand.Execute(e);
            base.OnClosing(e);
        }
    }
}
