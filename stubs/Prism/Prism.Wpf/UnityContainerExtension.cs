// Stand-in for the Prism library: IContainerExtension over the Unity container.
using System;
using Prism.Ioc;
using Unity;

namespace Prism.Unity
{
    public class UnityContainerExtension : IContainerExtension
    {
        public UnityContainerExtension() : this(new UnityContainer()) { }

        public UnityContainerExtension(IUnityContainer container)
        {
            Instance = container;
            container.RegisterInstance<IContainerExtension>(this);
            container.RegisterInstance<IContainerProvider>(this);
            container.RegisterInstance<IContainerRegistry>(this);
        }

        public IUnityContainer Instance { get; }

        public object Resolve(Type type) => Instance.Resolve(type);
        public object Resolve(Type type, string name) => Instance.Resolve(type, name);

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.RegisterType(from, to);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            Instance.RegisterType(from, to, name);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterSingleton(from, to);
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
            return this;
        }

        public bool IsRegistered(Type type) => Instance.IsRegistered(type);
    }
}
