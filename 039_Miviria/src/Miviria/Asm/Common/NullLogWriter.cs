/*
 * Discards every message and certificate, so unlock and verification code can run with an
 * IUnlockMessageHandler that produces no output.
 */
using System.Security.Cryptography.X509Certificates;
using Quaneno.Security;

namespace Miviria.Asm.Common
{
    public class NullLogWriter : IUnlockMessageHandler
    {
        #region interface
        
        public void WriteLine(string text)
        {

        }

        public void WriteX509ChainLink(X509Chain chain)
        {

        }

        public void WriteX509Link(string text, X509Certificate2 certificate)
        {

        }
        #endregion
    }
}
