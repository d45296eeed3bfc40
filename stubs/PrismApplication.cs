// Stand-in for Prism's application bootstrap (Prism.DryIoc, Prism.Ioc, Prism.Modularity): no version
// of Prism is served here. The container work is handed on to Unity.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.DryIoc")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]

namespace Prism.DryIoc
{
    /// <summary>
    /// Application that builds the container, registers the types, creates the shell and
    /// initializes the modules when it starts.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        private UnityContainerExtension _container;

        /// <summary>
        /// The container, available from <see cref="RegisterTypes"/> on.
        /// </summary>
        public IContainerProvider Container => _container;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            _container = new UnityContainerExtension(new UnityContainer());
            var moduleCatalog = new ModuleCatalog();
            _container.RegisterSingleton<IEventAggregator, EventAggregator>()
                .RegisterSingleton<IRegionManager, RegionManager>()
                .RegisterSingleton<IDialogService, DialogService>()
                .RegisterInstance<IModuleCatalog>(moduleCatalog);
            RegisterTypes(_container);
            ConfigureModuleCatalog(moduleCatalog);

            var shell = CreateShell();
            if (shell == null)
            {
                return;
            }

            // The view model is found by name: Pegasus.MainWindow -> Pegasus.MainWindowViewModel.
            var viewModelType = shell.GetType().Assembly.GetType(shell.GetType().FullName + "ViewModel");
            if (viewModelType != null)
            {
                shell.DataContext = _container.Resolve(viewModelType);
            }

            MainWindow = shell;
            moduleCatalog.InitializeModules(_container);
            shell.Show();
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void ConfigureModuleCatalog(IModuleCatalog moduleCatalog);
    }
}

namespace Prism.Ioc
{
    /// <summary>
    /// Registers types in the container.
    /// </summary>
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance<T>(T instance);

        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
    }

    /// <summary>
    /// Resolves types from the container.
    /// </summary>
    public interface IContainerProvider
    {
        T Resolve<T>();
    }

    /// <summary>
    /// Both container roles on a Unity container.
    /// </summary>
    public class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        private readonly IUnityContainer _container;

        public UnityContainerExtension(IUnityContainer container)
        {
            _container = container;
        }

        public IContainerRegistry RegisterInstance<T>(T instance)
        {
            _container.RegisterInstance(instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            _container.RegisterSingleton<TFrom, TTo>();
            return this;
        }

        public T Resolve<T>() => _container.Resolve<T>();

        public object Resolve(Type type) => _container.Resolve(type);
    }
}

namespace Prism.Modularity
{
    /// <summary>
    /// A module: registers its types, then starts once the shell exists.
    /// </summary>
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    /// <summary>
    /// When a module is initialized.
    /// </summary>
    public enum InitializationMode
    {
        WhenAvailable
    }

    /// <summary>
    /// The modules of the application.
    /// </summary>
    public interface IModuleCatalog
    {
        void AddModule<T>(InitializationMode mode) where T : IModule;
    }

    /// <summary>
    /// Keeps the added modules and initializes them in the order they were added.
    /// </summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<Type> _modules = new List<Type>();

        public void AddModule<T>(InitializationMode mode) where T : IModule
        {
            _modules.Add(typeof(T));
        }

        internal void InitializeModules(UnityContainerExtension container)
        {
            foreach (var moduleType in _modules)
            {
                var module = (IModule)container.Resolve(moduleType);
                module.RegisterTypes(container);
                module.OnInitialized(container);
            }
        }
    }
}
