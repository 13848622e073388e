/*
 * Writes unlock and certificate messages to a wrapped TextWriter, prefixing each with the time to
 * tenths of a second.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Quaneno.Security;

namespace Miviria.Asm.Common
{
    public class TextLogWriter : IUnlockMessageHandler, IDisposable
    {
        #region fields

        /// <summary>
        /// Owned by this object: Dispose disposes it and sets the field to null.
        /// </summary>
        public TextWriter writer;

        #endregion

        #region constructor

        public TextLogWriter(TextWriter writer)
        {
            this.writer = writer;
        }

        #endregion

        #region interface

        public void Dispose()
        {
            if (writer != null)
            {
                writer.Dispose();
            }
            writer = null;
        }

        public void WriteLine(string text)
        {
            // Locking on the writer keeps one message's time prefix and text together when several
            // threads write at once.
            lock (writer)
            {
                writer.Write(DateTime.Now.ToString("[HH:mm:ss.f] "));
                writer.WriteLine(text);
            }
        }

        /// <summary>
        /// Chain details are not written.
        /// </summary>
        public void WriteX509ChainLink(X509Chain chain)
        {
            
        }

        public void WriteX509Link(string text, X509Certificate2 certificate)
        {
            lock (writer)
            {
                writer.Write(DateTime.Now.ToString("[HH:mm:ss.f] "));
                // The subject is appended directly after the text, so callers supply any
                // separator.
                writer.WriteLine(text + certificate.Subject);
            }
        }
        #endregion
    }
}
