namespace Pegasus.Common.Contracts.MeasureEngine
{
    /// <summary>
    /// The instrument's display went to or left its home page.
    /// </summary>
    public interface ILCStateChangedEvent
    {
        bool IsAtHomePage { get; }
    }
}
