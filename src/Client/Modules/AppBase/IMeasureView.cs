namespace Pegasus.Client.Modules.AppBase
{
    /// <summary>
    /// A view that measures; the client does not close while one is active.
    /// </summary>
    public interface IMeasureView
    {
    }
}
