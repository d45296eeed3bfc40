// Stand-in for Prism's regions and dialog service (Prism.Regions, Prism.Services.Dialogs): no
// version of Prism is served here.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Prism.DryIoc;

namespace Prism.Regions
{
    /// <summary>
    /// A named place of the window that shows one active view.
    /// </summary>
    public class Region
    {
        private readonly List<object> _activeViews = new List<object>();
        private readonly Action<object> _show;

        /// <param name="name">Name of the region</param>
        /// <param name="show">Shows a view in the element that holds the region</param>
        public Region(string name, Action<object> show)
        {
            Name = name;
            _show = show;
        }

        public string Name { get; }

        public IEnumerable<object> ActiveViews => _activeViews;

        /// <summary>
        /// Adds a view and shows it as the active view.
        /// </summary>
        public void Add(object view)
        {
            _activeViews.Clear();
            _activeViews.Add(view);
            _show(view);
        }
    }

    /// <summary>
    /// The regions by name.
    /// </summary>
    public class RegionCollection
    {
        private readonly Dictionary<string, Region> _regions = new Dictionary<string, Region>();

        public Region this[string regionName] => _regions[regionName];

        public bool ContainsRegionWithName(string regionName) => _regions.ContainsKey(regionName);

        public void Add(Region region) => _regions[region.Name] = region;
    }

    /// <summary>
    /// Keeps the regions of the application and places views in them.
    /// </summary>
    public interface IRegionManager
    {
        RegionCollection Regions { get; }

        void AddToRegion(string regionName, object view);
    }

    /// <summary>
    /// The region manager, and the attached property that declares a ContentControl a region.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        public static void SetRegionName(DependencyObject target, string value) => target.SetValue(RegionNameProperty, value);

        private static void OnRegionNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var contentControl = (ContentControl)target;
            var regionManager = ((PrismApplication)Application.Current).Container.Resolve<IRegionManager>();
            regionManager.Regions.Add(new Region((string)e.NewValue, view => contentControl.Content = view));
        }

        public RegionCollection Regions { get; } = new RegionCollection();

        public void AddToRegion(string regionName, object view)
        {
            Regions[regionName].Add(view);
        }
    }
}

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Shows dialogs; the client shell calls none of its members.
    /// </summary>
    public interface IDialogService
    {
    }

    /// <summary>
    /// The dialog service registered in the container.
    /// </summary>
    public class DialogService : IDialogService
    {
    }
}
