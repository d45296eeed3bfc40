using System;
using System.IO;

namespace Pegasus.Common.Constants
{
    /// <summary>
    /// Constants of the installed program.
    /// </summary>
    public static class SystemConstants
    {
        /// <summary>
        /// Folder of the program under the common application data folder, created when missing;
        /// it holds the logs.
        /// </summary>
        public static string CommonAppFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pegasus");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
