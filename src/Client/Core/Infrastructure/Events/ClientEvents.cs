using Pegasus.Client.Core.CommonUI.Dialogs;
using Pegasus.Client.Modules.AppBase;
using Prism.Events;

namespace Pegasus.Client.Core.Infrastructure.Events
{
    /// <summary>
    /// Tells whether the instrument's serial number has changed.
    /// </summary>
    public interface ISerialNumberChanged
    {
        bool IsChanged { get; }
    }

    public class SerialNumberChanged : ISerialNumberChanged
    {
        public bool IsChanged { get; set; }
    }

    /// <summary>
    /// Asks the main window to show a view model in its popup layer.
    /// </summary>
    public class PopupLayerRequestEvent : PubSubEvent<CustomDialogViewModelBase>
    {
    }

    /// <summary>
    /// Asks the main window to close its popup layer, with the popup's result.
    /// </summary>
    public class PopupLayerCloseEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// The user changed to another application.
    /// </summary>
    public class ApplicationChangeEvent : PubSubEvent<ApplicationViewName>
    {
    }
}
