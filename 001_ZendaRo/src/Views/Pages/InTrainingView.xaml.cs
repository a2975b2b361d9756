/*
 * Shows the in-training page with a brand logo and installs Alt keyboard shortcuts for the page's
 * commands. On Loaded, when the DataContext is an InTrainingViewModel, it replaces the window's
 * input bindings with the shortcuts. On Unloaded it clears the bindings of the same window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZendaRo.Util;
using ZendaRo.ViewModels.Pages;

namespace ZendaRo.Views.Pages
{
    /// <summary>
    /// Interaction logic for InTrainingView.xaml
    /// </summary>
    public partial class InTrainingView : UserControl
    {
        /// <summary>
        /// Kept from Loaded so that Unloaded clears the same window that received the bindings.
        /// </summary>
        private Window window;

        public InTrainingView()
        {
            InitializeComponent();

            // The brand-specific logo is tried first, then the Galsanor logo; if neither resource
            // exists, LogoBox keeps its XAML content.
            var logo = TryFindResource("brand_logo_" + AppUtil.BrandName()) as UIElement
                ?? TryFindResource("brand_logo_Galsanor") as UIElement;
            if (logo != null)
            {
                LogoBox.Child = logo;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not an InTrainingViewModel when the control loads, no
            // shortcuts are installed.
            var viewModel = DataContext as InTrainingViewModel;
            if (viewModel != null)
            {
                window = Window.GetWindow(this);
                if (window != null)
                {
                    // Clearing first drops bindings from other views and avoids duplicates when
                    // Loaded fires more than once.
                    window.InputBindings.Clear();
                    // Alt+A, Alt+M, Alt+V and Alt+F map to the mic, mute-all, camera and
                    // full-screen commands of the view model's Controls.
                    window.InputBindings.Add(new KeyBinding
                    {
                        Command = viewModel.Controls.MuteMicCommand,
                        Key = Key.A,
                        Modifiers = ModifierKeys.Alt
                    });

                    window.InputBindings.Add(new KeyBinding
                    {
                        Command = viewModel.Controls.MuteAllCommand,
                        Key = Key.M,
                        Modifiers = ModifierKeys.Alt
                    });

                    window.InputBindings.Add(new KeyBinding
                    {
                        Command = viewModel.Controls.MuteCameraCommand,
                        Key = Key.V,
                        Modifiers = ModifierKeys.Alt
                    });

                    window.InputBindings.Add(new KeyBinding
                    {
                        Command = viewModel.Controls.FullScreenCommand,
                        Key = Key.F,
                        Modifiers = ModifierKeys.Alt
                    });

                    // Alt+N switches camera, and Alt+F1 and Alt+F2 switch between the single and
                    // grid layouts.
                    window.InputBindings.Add(new KeyBinding
                    {
                        Command = viewModel.NextCameraCommand,
                        Key = Key.N,
                        Modifiers = ModifierKeys.Alt
                    });

                    window.InputBindings.Add(new KeyBinding
                    {
                        Command = viewModel.SwitchToSingleLayoutCommand,
                        Key = Key.F1,
                        Modifiers = ModifierKeys.Alt
                    });

                    window.InputBindings.Add(new KeyBinding
                    {
                        Command = viewModel.SwitchToGridLayoutCommand,
                        Key = Key.F2,
                        Modifiers = ModifierKeys.Alt
                    });

                    // Alt+T passes false as the command parameter to the training-state command.
                    window.InputBindings.Add(new KeyBinding
                    {
                        Command = viewModel.TrainingBar.SwitchTrainingStateCommand,
                        CommandParameter = false,
                        Key = Key.T,
                        Modifiers = ModifierKeys.Alt
                    });
                }
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as InTrainingViewModel;
            // This clears every input binding on the window, including any that were not added
            // here.
            if (viewModel != null && window != null)
            {
                window.InputBindings.Clear();
            }
        }
    }
}
