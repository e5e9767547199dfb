/*
 * Base of the logic services: keeps the parser registered for each command name and the extra
 * headers that the service's requests carry.
 */
using System.Collections.Generic;

namespace SeldaLor.Services.Core
{
    internal abstract class MService
    {
        private readonly Dictionary<string, ParseRequestResultCommand> _commands = new Dictionary<string, ParseRequestResultCommand>();

        /// <summary>
        /// Sent with every request of this service; a service may clear and refill it per call.
        /// </summary>
        protected internal Dictionary<string, string> AdditionalHeaders { get; } = new Dictionary<string, string>();

        protected void RegisterCommand(string command, ParseRequestResultCommand parser)
        {
            _commands[command] = parser;
        }

        internal ParseRequestResultCommand GetCommand(string command)
        {
            return command != null && _commands.TryGetValue(command, out var parser) ? parser : null;
        }
    }
}
