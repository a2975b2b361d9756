/*
 * Sets up the Prism/Unity container for the WPF app. Every service is registered as a singleton,
 * so all pages and view models share one instance, and the four pages are registered for region
 * navigation. The shell window is resolved from the container, and on exit the Zoom service cleans
 * up before the base exit runs.
 */
using Prism.Ioc;
using Prism.Unity;
using System.Windows;
using ZendaRo.Models;
using ZendaRo.Services.Authentication;
using ZendaRo.Services.DialogService;
using ZendaRo.Services.GalsanorApi;
using ZendaRo.Services.LiveTrainings;
using ZendaRo.Services.Users;
using ZendaRo.Services.Zoom;
using ZendaRo.Views;
using ZendaRo.Views.Pages;

namespace ZendaRo
{
    /// <summary>
    /// Registers the services and pages; the shell opens on the updater page, which goes on to login.
    /// </summary>
    public partial class App : PrismApplication
    {
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IAuthenticationService, AuthenticationService>();
            containerRegistry.RegisterSingleton<IGalsanorApiService, GalsanorApiService>();
            containerRegistry.RegisterSingleton<IUsersService, UsersService>();
            containerRegistry.RegisterSingleton<ILiveTrainingsService, LiveTrainingsService>();
            containerRegistry.RegisterSingleton<IZoomService, ZoomService>();
            containerRegistry.RegisterSingleton<IDialogService, DialogService>();
            // Registered as a concrete singleton, so every view model that resolves it sees the
            // same user meeting state.
            containerRegistry.RegisterSingleton<AppUserMeetingData>();

            containerRegistry.RegisterForNavigation<UpdaterView>();
            containerRegistry.RegisterForNavigation<LoginView>();
            containerRegistry.RegisterForNavigation<TrainingListView>();
            containerRegistry.RegisterForNavigation<InTrainingView>();
        }

        protected override Window CreateShell()
        {
            return Container.Resolve<Shell>();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The null-conditional skips the whole call when the container was never built;
            // CleanUp runs before base.OnExit finishes shutdown.
            Container?.Resolve<IZoomService>().CleanUp();
            base.OnExit(e);
        }
    }
}
