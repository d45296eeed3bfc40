/*
 * Registers the dashboard as a singleton and, once the module is initialized, puts that one
 * instance into ContentRegion.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Pegasus.Client.Modules.ApplicationDashboard
{
    /// <summary>
    /// Shows the application dashboard in the main window's ContentRegion.
    /// </summary>
    public class DashboardModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // A singleton, so the view resolved in OnInitialized and any later resolve are the
            // same instance.
            containerRegistry.RegisterSingleton<ApplicationDashboardView, ApplicationDashboardView>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>()
                .AddToRegion("ContentRegion", containerProvider.Resolve<ApplicationDashboardView>());
        }
    }
}
