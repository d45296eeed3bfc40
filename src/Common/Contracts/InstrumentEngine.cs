using Pegasus.Common.Contracts.Instrument;

namespace EvbeRenQC.Common.Contracts.InstrumentEngine
{
    /// <summary>
    /// The PC service's answer to the client's heartbeat.
    /// </summary>
    public interface IPcServiceHeartbeatAck
    {
        bool IsInstrumentConnected { get; }
    }

    /// <summary>
    /// The instrument was connected or disconnected.
    /// </summary>
    public interface IConnectionStateChanged
    {
        ConnectionState NewState { get; }
    }

    /// <summary>
    /// The instrument reported its configuration.
    /// </summary>
    public interface IInstrumentConfigEvent
    {
        InstrumentConfig Config { get; }
    }
}
