using Pegasus.Common.Contracts.Instrument.TransferObjects;

namespace Pegasus.Common.Contracts.Instrument
{
    /// <summary>
    /// Configuration that the instrument reports.
    /// </summary>
    public class InstrumentConfig
    {
        /// <summary>
        /// The request that the configuration answers.
        /// </summary>
        public InstrumentRequestTO.RequestType LastAction { get; set; }

        public bool CuvetteOption { get; set; }

        public string FirmwareVersion { get; set; }

        public bool HeaterPresent { get; set; }

        public int MaxWavelength { get; set; }

        public int MinWavelength { get; set; }

        public string ModelNumber { get; set; }

        public string SerialNumber { get; set; }

        public bool StirrerPresent { get; set; }
    }

    /// <summary>
    /// State of the connection between the PC service and the instrument.
    /// </summary>
    public class ConnectionState
    {
        public bool IsInstrumentConnected { get; set; }
    }
}

namespace Pegasus.Common.Contracts.Instrument.TransferObjects
{
    /// <summary>
    /// A request to the instrument, sent through the PC service.
    /// </summary>
    public class InstrumentRequestTO
    {
        /// <summary>
        /// What is asked of the instrument.
        /// </summary>
        public enum RequestType
        {
            None,
            InstrumentSetting
        }

        public RequestType Request { get; set; }
    }
}
