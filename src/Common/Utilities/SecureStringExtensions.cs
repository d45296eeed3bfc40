using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Pegasus.Common.Utilities
{
    /// <summary>
    /// Extensions of <see cref="SecureString"/>.
    /// </summary>
    public static class SecureStringExtensions
    {
        /// <summary>
        /// Turns a secure string into the plain string that a login takes.
        /// </summary>
        public static string Decrypt(this SecureString secureString)
        {
            IntPtr text = Marshal.SecureStringToGlobalAllocUnicode(secureString);
            try
            {
                return Marshal.PtrToStringUni(text);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(text);
            }
        }
    }
}
