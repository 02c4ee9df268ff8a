// Stand-in for Prism and DryIoc (not the libraries): the container. Registrations and lifetimes,
// constructor injection and named (keyed) services are handed on to Microsoft.Extensions.DependencyInjection;
// this adds what DryIoc gives Prism on top: resolving unregistered concrete types, extra constructor
// arguments at resolve time, and mappings of one service onto another's registration.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, params (Type Type, object Instance)[] parameters);

        object Resolve(Type type, string name);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry RegisterSingleton(Type type, Func<IContainerProvider, object> factoryMethod);

        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry Register(Type from, Type to, string name);

        bool IsRegistered(Type type);

        bool IsRegistered(Type type, string name);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
        void FinalizeExtension();
    }

    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry RegisterInstance<TInterface>(this IContainerRegistry containerRegistry, TInterface instance)
            => containerRegistry.RegisterInstance(typeof(TInterface), instance);

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry containerRegistry)
            => containerRegistry.RegisterSingleton(typeof(T), typeof(T));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
            => containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry containerRegistry, Func<IContainerProvider, object> factoryMethod)
            => containerRegistry.RegisterSingleton(typeof(T), factoryMethod);

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
            => containerRegistry.Register(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry containerRegistry, string name) where TTo : TFrom
            => name == null ? containerRegistry.Register(typeof(TFrom), typeof(TTo)) : containerRegistry.Register(typeof(TFrom), typeof(TTo), name);

        public static bool IsRegistered<T>(this IContainerRegistry containerRegistry) => containerRegistry.IsRegistered(typeof(T));
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));

        public static T Resolve<T>(this IContainerProvider provider, string name) => (T)provider.Resolve(typeof(T), name);

        public static T Resolve<T>(this IContainerProvider provider, params (Type Type, object Instance)[] parameters)
            => (T)provider.Resolve(typeof(T), parameters);
    }

    /// <summary>The container Prism.DryIoc gives the application, over Microsoft.Extensions.DependencyInjection.</summary>
    public class ContainerExtension : IContainerExtension, global::DryIoc.IContainer, IServiceProvider, IServiceProviderIsService
    {
        private readonly IServiceCollection _services = new ServiceCollection();
        private readonly Dictionary<Type, Type> _implementations = new Dictionary<Type, Type>();
        private ServiceProvider _provider;

        public ContainerExtension()
        {
            _services.AddSingleton<IContainerProvider>(this);
            _services.AddSingleton<IContainerExtension>(this);
        }

        private ServiceProvider provider => _provider ??= _services.BuildServiceProvider();

        private IContainerRegistry add(ServiceDescriptor descriptor, Type implementation = null)
        {
            // Registering once the provider has been built, by any resolve or by
            // FinalizeExtension, throws here; DryIoc still takes registrations after it has
            // resolved.
            if (_provider != null)
            {
                throw new InvalidOperationException($"{descriptor.ServiceType} is registered after the container was first used.");
            }

            _services.Add(descriptor);
            if (descriptor.ServiceKey == null)
            {
                _implementations[descriptor.ServiceType] = implementation;
            }

            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
            => add(ServiceDescriptor.Singleton(type, instance));

        public IContainerRegistry RegisterSingleton(Type from, Type to)
            => add(to.IsGenericTypeDefinition ? ServiceDescriptor.Singleton(from, to) : ServiceDescriptor.Singleton(from, sp => create(to)), to);

        public IContainerRegistry RegisterSingleton(Type type, Func<IContainerProvider, object> factoryMethod)
            => add(ServiceDescriptor.Singleton(type, sp => factoryMethod(this)));

        public IContainerRegistry Register(Type from, Type to)
            => add(to.IsGenericTypeDefinition ? ServiceDescriptor.Transient(from, to) : ServiceDescriptor.Transient(from, sp => create(to)), to);

        public IContainerRegistry Register(Type from, Type to, string name)
            => add(ServiceDescriptor.KeyedTransient(from, name, (sp, key) => create(to)));

        /// <summary>Resolving the service resolves the registration of another one.</summary>
        public void RegisterMapping(Type service, Type registered)
            => add(ServiceDescriptor.Transient(service, sp => Resolve(registered)));

        public bool IsRegistered(Type type) => _services.Any(d => d.ServiceType == type && d.ServiceKey == null);

        public bool IsRegistered(Type type, string name) => _services.Any(d => d.ServiceType == type && Equals(d.ServiceKey, name));

        public void FinalizeExtension() => _ = provider;

        /// <summary>
        /// A missing service throws InvalidOperationException here, and a missing named one throws
        /// what GetRequiredKeyedService throws; Prism wraps resolution failures in
        /// ContainerResolutionException.
        /// </summary>
        public object Resolve(Type type)
        {
            return ((IServiceProvider)this).GetService(type)
                   ?? throw new InvalidOperationException($"No service for type '{type}' has been registered.");
        }

        public object Resolve(Type type, string name) => provider.GetRequiredKeyedService(type, name);

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters)
        {
            if (parameters.Length == 0)
            {
                return Resolve(type);
            }

            var implementation = _implementations.TryGetValue(type, out var registered) && registered != null ? registered : type;
            return create(implementation, parameters.Select(p => p.Instance).ToArray());
        }

        /// <summary>Constructor injection, where a concrete class that nobody registered is made as DryIoc makes it; a given
        /// argument is handed on only where a constructor takes it.</summary>
        private object create(Type implementation, params object[] arguments)
            => ActivatorUtilities.CreateInstance(this, implementation, arguments
                .Where(a => implementation.GetConstructors().Any(c => c.GetParameters().Any(p => p.ParameterType.IsInstanceOfType(a)))).ToArray());

        private static bool canMake(Type type)
            => type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && type != typeof(string)
               && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructors().Length > 0;

        object IServiceProvider.GetService(Type type)
        {
            if (type == typeof(IServiceProviderIsService))
            {
                return this;
            }

            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
            {
                // An array or enumerable resolves every registration of its element type, named ones too, as DryIoc does.
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = provider.GetServices(element)
                    .Concat(_services.Where(d => d.ServiceType == element && d.ServiceKey != null).Select(d => provider.GetRequiredKeyedService(element, d.ServiceKey)))
                    .ToArray();
                var array = Array.CreateInstance(element, items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>))
            {
                return Activator.CreateInstance(typeof(ResolvingLazy<>).MakeGenericType(type.GetGenericArguments()), this);
            }

            return provider.GetService(type) ?? (canMake(type) ? create(type) : null);
        }

        /// <summary>A Lazy&lt;T&gt; argument resolves T from the container when its value is first read.</summary>
        private sealed class ResolvingLazy<T> : Lazy<T>
        {
            public ResolvingLazy(ContainerExtension container) : base(() => (T)container.Resolve(typeof(T)))
            {
            }
        }

        bool IServiceProviderIsService.IsService(Type type)
            => canMake(type) || provider.GetRequiredService<IServiceProviderIsService>().IsService(type);

    }
}

namespace DryIoc
{
    using Prism.Ioc;

    public interface IReuse
    {
    }

    public static class Reuse
    {
        public static readonly IReuse Singleton = new SingletonReuse();
        public static readonly IReuse Transient = new TransientReuse();

        private sealed class SingletonReuse : IReuse
        {
        }

        private sealed class TransientReuse : IReuse
        {
        }
    }

    public interface IRegistrator
    {
    }

    public interface IContainer : IRegistrator
    {
    }

    public enum IfAlreadyRegistered
    {
        AppendNotKeyed,
        Throw,
        Keep,
        Replace,
        AppendNewImplementation
    }

    public static class Registrator
    {
        /// <summary>
        /// made, setup, ifAlreadyRegistered and serviceKey are ignored, so a keyed registration is
        /// added unkeyed; DryIoc applies each of them.
        /// </summary>
        public static void Register<TService, TImplementation>(this IRegistrator registrator, IReuse reuse = null, object made = null,
            object setup = null, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) where TImplementation : TService
        {
            var container = (ContainerExtension)registrator;
            if (reuse == Reuse.Singleton)
            {
                container.RegisterSingleton(typeof(TService), typeof(TImplementation));
                return;
            }

            container.Register(typeof(TService), typeof(TImplementation));
        }

        /// <summary>
        /// ifAlreadyRegistered and both keys are ignored; DryIoc maps the keyed registrations they
        /// name.
        /// </summary>
        public static void RegisterMapping<TService, TRegisteredService>(this IRegistrator registrator,
            IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null, object registeredServiceKey = null)
        {
            ((ContainerExtension)registrator).RegisterMapping(typeof(TService), typeof(TRegisteredService));
        }
    }

    public static class ContainerTools
    {
        /// <summary>
        /// ifAlreadyRegistered and both keys are ignored here as well, unlike DryIoc.
        /// </summary>
        public static void RegisterMapping(this IContainer container, Type service, Type registeredService,
            IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null, object registeredServiceKey = null)
        {
            ((ContainerExtension)container).RegisterMapping(service, registeredService);
        }
    }

    public static class ReflectionTools
    {
        public static Type[] GetImplementedInterfaces(this Type type) => type.GetInterfaces();
    }
}

namespace Prism.DryIoc
{
    using Prism.Ioc;

    public static class PrismIocExtensions
    {
        public static global::DryIoc.IContainer GetContainer(this IContainerRegistry containerRegistry)
            => (global::DryIoc.IContainer)containerRegistry;
    }
}
