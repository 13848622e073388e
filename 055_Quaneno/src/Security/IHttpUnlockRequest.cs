namespace Quaneno.Security
{
    /// <summary>
    /// Interface for requesting a locker unlock over HTTP.
    /// </summary>
    public interface IHttpUnlockRequest
    {
        /// <summary>
        /// Requests a remote locker unlock.
        /// Returns if the unlock is successful.
        /// </summary>
        /// <param name="serverAddr">The URI of the server.</param>
        /// <param name="failoverAddr">The URI of the server, used when serverAddr is unavailable.</param>
        /// <param name="logWriter">The writer object for logging the operation progress.</param>
        /// <returns></returns>
        bool RequestUnlockViaHttp(string serverAddr, string failoverAddr, IUnlockMessageHandler logWriter);
    }
}
