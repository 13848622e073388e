/*
 * Signs and verifies byte data with RSA over SHA-256. Sign reads a private key blob from a file
 * path built from the assembly location, while Verify uses a public key blob embedded as a
 * resource. A signature from Sign therefore verifies only when both blobs come from the same pair
 * written by GenerateAndSaveKeyFile.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace Miviria.Asm.Common
{
    public class RSASign
    {
        /// <summary>
        /// Creates a new key pair and writes two CSP blobs: name.private.bin with the private
        /// parameters and name.public.bin with the public ones only.
        /// </summary>
        public void GenerateAndSaveKeyFile(string filename)
        {
            var rsa = new RSACryptoServiceProvider();
            File.WriteAllBytes(filename + ".private.bin", rsa.ExportCspBlob(true));
            File.WriteAllBytes(filename + ".public.bin", rsa.ExportCspBlob(false));
        }

        public byte[] Sign(byte[] data)
        {
            Assembly ass = Assembly.GetExecutingAssembly();

            // Goes three directory levels up from the assembly folder, then down a fixed relative
            // path to the private key file.
            string fileName = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(new Uri(ass.CodeBase).LocalPath))) + "\\src\\Main\\Miviria.Asm.Common\\OfflineLock\\my-key.private.bin";
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportCspBlob(File.ReadAllBytes(fileName));
            return rsa.SignData(data, SHA256.Create());
        }

        public bool Verify(byte[] data, byte[] signature)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportCspBlob(LoadKeyFromResource());
            return rsa.VerifyData(data, SHA256.Create(), signature);
        }

        private byte[] LoadKeyFromResource()
        {
            Assembly ass = Assembly.GetAssembly(typeof(RSASign));

            string resName = null;

            // Picks the resource whose name ends in my-key.public.bin. If several match, the last
            // one wins; if none match, resName stays null and opening the stream fails.
            foreach (var name in ass.GetManifestResourceNames())
            {
                if (name.EndsWith("my-key.public.bin"))
                {
                    resName = name;
                }
            }

            using (var stream = ass.GetManifestResourceStream(resName))
            {
                byte[] bin = new byte[stream.Length];
                stream.Read(bin, 0, bin.Length);
                return bin;
            }
        }
    }

    
}
