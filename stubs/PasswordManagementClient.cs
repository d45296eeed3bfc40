// Stand-in for the client of the password management service: it hands out the passwords of a
// small local store file, whose path the environment variable PEGASUS_PASSWORD_STORE gives, with
// one "name=password" a line. A missing store or name throws, as the unreachable service does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;

namespace PasswordManagementClient
{
    /// <summary>
    /// Reads the passwords of the password management service.
    /// </summary>
    public class PasswordManagementClient : IDisposable
    {
        public SecureString GetPassword(string name)
        {
            foreach (var line in File.ReadAllLines(Environment.GetEnvironmentVariable("PEGASUS_PASSWORD_STORE")))
            {
                var separator = line.IndexOf('=');
                if (separator > 0 && line.Substring(0, separator) == name)
                {
                    var password = new SecureString();
                    foreach (var character in line.Substring(separator + 1))
                    {
                        password.AppendChar(character);
                    }

                    password.MakeReadOnly();
                    return password;
                }
            }

            throw new KeyNotFoundException("No password is stored for " + name + ".");
        }

        public void Dispose()
        {
        }
    }
}
