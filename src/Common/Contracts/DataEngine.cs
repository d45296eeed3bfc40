using System.Collections.Generic;

namespace Pegasus.Common.Contracts.DataEngine
{
    /// <summary>
    /// The experiment setup of an application: a query when the client sends it, the answer's data
    /// when the data engine returns it.
    /// </summary>
    public class ExperimentSetupData
    {
        public string AppType { get; set; }

        public Dictionary<string, object> Settings { get; set; }
    }

    /// <summary>
    /// The data engine's answer to an experiment setup query.
    /// </summary>
    public interface IExperimentSetupQueryReturnEvent
    {
        ExperimentSetupData SetupData { get; }
    }
}
