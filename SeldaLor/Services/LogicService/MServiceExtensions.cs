/*
 * Adds the parameters shared by the platform requests to an MTransport. Callers add their
 * request-specific parameters first, then the token, then the defaults, and the sign last. The
 * sign comes last because Sign is evaluated when it is added and can only see parameters already
 * present.
 */
using SeldaLor.Services.Core.Transport;
using System;
using System.Globalization;

namespace SeldaLor.Services.LogicService
{
    /// <summary>
    /// Provides extension methods for <see cref="MTransport"/>.
    /// </summary>
    internal static class MServiceExtensions
    {
        /// <summary>
        /// Attempts to add token parameter.
        /// </summary>
        /// <param name="transport">An Instance of <see cref="MTransport"/>.</param>
        /// <returns>A boolean value.</returns>
        public static bool TryAddTokenParameter(this MTransport transport)
        {
            // Requests made before setup completes go out without a token. The callers shown
            // ignore the false result.
            if (!ApplicationManager2.SetupCompletedSuccessfully)
            {
                return false;
            }
            if (string.IsNullOrEmpty(ApplicationManager2.AppInfo.Token.Id))
            {
                return false;
            }
            transport.Parameters.Add("token", ApplicationManager2.AppInfo.Token.Id);
            return true;
        }
        /// <summary>
        /// Attempts to add default parameters.
        /// </summary>
        /// <param name="transport">An Instance of <see cref="MTransport"/>.</param>
        /// <returns>A boolean value.</returns>
        public static bool TryAddDefaultParameters(this MTransport transport)
        {
            transport.Parameters.Add("version", "2");
            // The timestamp is Unix time in milliseconds, so one second after the epoch is sent as
            // "1000".
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            transport.Parameters.Add("timestamp", timestamp.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Attempts to add sign parameter.
        /// </summary>
        /// <param name="transport">An Instance of <see cref="MTransport"/>.</param>
        /// <returns>A boolean value.</returns>
        public static bool TryAddSignParameter(this MTransport transport)
        {
            // Sign is called at this point, so any parameter added after this line cannot affect
            // the value stored under "sign".
            transport.Parameters.Add("sign", transport.Sign());
            return true;
        }
    }
}
