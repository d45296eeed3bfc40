using System.Globalization;
using System.Threading;
using Pegasus.Client.Core.Resources.Localization;

namespace Pegasus.Client.Core.Resources
{
    /// <summary>
    /// The resources of the client in the current culture.
    /// </summary>
    public class ApplicationResources
    {
        public static ApplicationResources Current { get; } = new ApplicationResources();

        /// <summary>
        /// Makes the texts and the calling (UI) thread use the given culture.
        /// </summary>
        public void ChangeCulture(CultureInfo culture)
        {
            Strings.Culture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
