using System.Security.Cryptography.X509Certificates;

namespace Quaneno.Security
{
    /// <summary>
    /// Interface for handling messages from a locker unlock operation.
    /// </summary>
    public interface IUnlockMessageHandler
    {
        /// <summary>
        /// Writes a line of message text.
        /// </summary>
        /// <param name="text"></param>
        void WriteLine(string text);

        /// <summary>
        /// Writes a link to a certificate, where clicking shows details of the certificate.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="certificate"></param>
        void WriteX509Link(string text, X509Certificate2 certificate);

        /// <summary>
        /// Writes links to a certificate chain, where clicking shows details of the certificate.
        /// </summary>
        /// <param name="chain"></param>
        void WriteX509ChainLink(X509Chain chain);
    }
}
