// Stand-in for the Prism library: PrismApplication, the WPF application base that sets up the
// Unity container, the event aggregator and the region manager, then creates and shows the shell.
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var container = new UnityContainerExtension();
            Container = container;
            ContainerLocator.SetContainer(container);
            // Made here, on the UI thread, whose context UIThread subscribers are posted to.
            container.RegisterInstance(typeof(IEventAggregator), new EventAggregator());
            container.RegisterInstance(typeof(IRegionManager), new RegionManager(container));
            RegisterTypes(container);

            var shell = CreateShell();
            if (shell != null)
            {
                MainWindow = shell;
            }
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract Window CreateShell();

        /// <summary>Shows the shell.</summary>
        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}
