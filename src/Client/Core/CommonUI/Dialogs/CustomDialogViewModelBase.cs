using Prism.Mvvm;

namespace Pegasus.Client.Core.CommonUI.Dialogs
{
    /// <summary>
    /// Base of the view models that the main window shows in its popup layer.
    /// </summary>
    public abstract class CustomDialogViewModelBase : BindableBase
    {
    }
}
