/*
 * Base of the API classes: names the host that their service requests go to.
 */
namespace SeldaLor.Services.Core.Common
{
    internal abstract class AsyncObject
    {
        public string Host { get; protected set; }
    }
}
