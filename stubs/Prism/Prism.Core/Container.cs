// Stand-in for the Prism library: the container abstractions (IContainerProvider,
// IContainerRegistry, IContainerExtension), their generic helpers and ContainerLocator.
using System;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
        object Resolve(Type type, string name);
    }

    /// <summary>
    /// Only these registration members exist here; Prism's interface also offers factory, scoped
    /// and multiple-type registrations.
    /// </summary>
    public interface IContainerRegistry
    {
        IContainerRegistry Register(Type from, Type to);
        IContainerRegistry Register(Type from, Type to, string name);
        IContainerRegistry RegisterSingleton(Type from, Type to);
        IContainerRegistry RegisterInstance(Type type, object instance);
        bool IsRegistered(Type type);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
    }

    /// <summary>The application's container, set by PrismApplication; XAML helpers resolve through it.</summary>
    public static class ContainerLocator
    {
        public static IContainerProvider Container { get; private set; }

        /// <summary>
        /// The container is set directly here. Prism's locator is instead given a factory through
        /// SetContainerExtension and creates the container on first use.
        /// </summary>
        public static void SetContainer(IContainerProvider container) => Container = container;
    }

    public static class ContainerExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));
        public static T Resolve<T>(this IContainerProvider provider, string name) => (T)provider.Resolve(typeof(T), name);

        public static IContainerRegistry Register<T>(this IContainerRegistry registry) => registry.Register(typeof(T), typeof(T));
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.Register(typeof(TFrom), typeof(TTo));
        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry) => registry.RegisterSingleton(typeof(T), typeof(T));
        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance) => registry.RegisterInstance(typeof(T), instance);
        public static bool IsRegistered<T>(this IContainerRegistry registry) => registry.IsRegistered(typeof(T));

        /// <summary>Registers the view under its name (default: its type name) as a navigation target.</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null)
        {
            return registry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
        }

        /// <summary>Also ties the view to its view model, whatever their names.</summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry, string name = null)
        {
            Mvvm.ViewModelLocationProvider.Register(typeof(TView).ToString(), typeof(TViewModel));
            return registry.RegisterForNavigation<TView>(name);
        }
    }
}
