using System;
using System.Collections.Generic;

namespace Pegasus.Client.Core.Infrastructure
{
    /// <summary>
    /// Configuration of the connected instrument and of the current experiment.
    /// </summary>
    public static class ConfigurationData
    {
        /// <summary>
        /// Serial number of the instrument; "0000000000" while no instrument has reported.
        /// </summary>
        public static string SerialNumber { get; set; } = "0000000000";

        /// <summary>
        /// Firmware version of the instrument; "---" while no instrument has reported.
        /// </summary>
        public static string FirmwareVersion { get; set; } = "---";

        public static bool CuvetteOption { get; set; }

        public static bool HeaterPresent { get; set; }

        public static int MaxWavelength { get; set; }

        public static int MinWavelength { get; set; }

        public static string ModelNumber { get; set; }

        public static bool StirrerPresent { get; set; }

        /// <summary>
        /// Whether the experiment measures in a cuvette.
        /// </summary>
        public static bool UseCuvette { get; set; }

        /// <summary>
        /// Whether the instrument's display shows its home page.
        /// </summary>
        public static bool IsLCOnHomePage { get; set; }

        /// <summary>
        /// Takes the experiment setup's settings that the client keeps.
        /// </summary>
        public static void InitFromExperimentSetup(Dictionary<string, object> settings)
        {
            if (settings.TryGetValue("UseCuvette", out object useCuvette))
            {
                UseCuvette = Convert.ToBoolean(useCuvette);
            }
        }
    }
}
