using System;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

namespace Quaneno.Security
{
    /// <summary>
    /// Wraps one X509Chain whose extra store holds the embedded root CA and any added
    /// intermediates; add intermediates before calling Build.
    /// </summary>
    class MyX509Chain
    {
        X509Chain chain;
        X509Certificate2 rootca;

        /// <summary>
        /// Validate the server certificate
        /// </summary>
        /// <param name="logWriter">the log file writer</param>
        public MyX509Chain(IUnlockMessageHandler logWriter)
        {
            chain = new X509Chain();
            // Revocation is not checked, so Build does not depend on reaching revocation lists.
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            // Lets Build succeed when the root is not in the machine's trusted store, so the root
            // comparison in Build is what ties the chain to the embedded CA.
            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;

            // the certificate of our private root CA
            rootca = new X509Certificate2(LoadRootCA());
            logWriter.WriteX509Link("Root CA: ", rootca);

            // Small trick, set self root CA cert into chain as 'extra'.
            // It is trusted because it is embedded in the program; Build checks the chain ends in it
            chain.ChainPolicy.ExtraStore.Add(rootca);
        }

        /// <summary>add all certificates in the chain that will be use to check the server cert</summary>
        /// <param name="logWriter">the log file writer</param>
        /// <param name="cert">intermediate certificate</param>
        public void AddIntermediaCert(IUnlockMessageHandler logWriter, X509Certificate2 cert)
        {
            logWriter.WriteX509Link("CA: ", cert);
            // Only intermediates added before Build are available to link the server cert to the
            // root.
            chain.ChainPolicy.ExtraStore.Add(cert);
        }

        /// <summary>build the X509 chain with the server cert and check everything is correct</summary>
        /// <param name="logWriter">the log file writer</param>
        /// <param name="mainCert">server cert</param>
        /// <returns>true if all validation are OK</returns>
        public bool Build(IUnlockMessageHandler logWriter, X509Certificate2 mainCert)
        {
            logWriter.WriteX509Link("Server: ", mainCert);

            // On failure ChainStatus lists each reason, and each one is logged.
            if (!chain.Build(mainCert))
            {
                logWriter.WriteLine("build X509 chain with error");
                if (chain.ChainStatus != null)
                {
                    foreach (X509ChainStatus status in chain.ChainStatus)
                    {
                        logWriter.WriteLine(status.StatusInformation);
                    }
                }
                return false;
            }

            logWriter.WriteX509ChainLink(chain);

            // the chain must end in the embedded root CA
            if (!chain.ChainElements[chain.ChainElements.Count - 1].Certificate.Equals(rootca))
            {
                logWriter.WriteLine("Root CA is not equal to embedded certificate");
                return false;
            }

            return true;
        }

        // load the root CA certificate from the embedded resource
        private static byte[] LoadRootCA()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(MyX509Chain));
            string[] names = assembly.GetManifestResourceNames();

            string resourceName = null;
            foreach (string name in names)
            {
                // If several resource names match, the last one is kept.
                if (name.EndsWith("ca-root-2021.der"))
                {
                    resourceName = name;
                }
            }

            using (var resFilestream = assembly.GetManifestResourceStream(resourceName))
            {
                byte[] ba = new byte[resFilestream.Length];
                resFilestream.Read(ba, 0, ba.Length);
                return ba;
            }
        }
    }
}
