using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using NanoDropOne.Clients.Core.Interfaces.Notifications;
using Pegasus.Client.Core.Infrastructure.Events;
using Pegasus.Client.Modules.AppBase;
using Prism.Events;

namespace Pegasus.Client.Modules.ApplicationDashboard
{
    /// <summary>
    /// Lists the applications and announces the one that is picked, Home at first.
    /// </summary>
    public class ApplicationDashboardView : ListBox
    {
        public ApplicationDashboardView(IEventAggregator eventAggregator)
        {
            ItemsSource = Enum.GetValues(typeof(ApplicationViewName));
            SelectionChanged += (sender, e) =>
                eventAggregator.GetEvent<ApplicationChangeEvent>().Publish((ApplicationViewName)SelectedItem);
            // Once the items are built, the main window takes the tab stops of the dashboard's buttons.
            ItemContainerGenerator.StatusChanged += (sender, e) =>
            {
                if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                {
                    eventAggregator.GetEvent<NotifyNavigationEvent>().Publish("ReloadTabNavigationIndexes");
                }
            };
            SelectedItem = ApplicationViewName.Home;
        }
    }
}
