// Stand-in for the data contracts of the unlock server (Quaneno.UnlockHost), which cannot be had.
// Only the messages the unlock service client exchanges are here; no server is part of it, and no
// response or certificate is ever made: a request to an unlock address finds no server and the
// unlock is refused.
using System.Runtime.Serialization;

namespace Quaneno.UnlockHost
{
    /// <summary>
    /// What a client sends to ask for an unlock: its host description and hardware id.
    /// </summary>
    [DataContract]
    public class UnlockRequest
    {
        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public string UidString { get; set; }
    }

    /// <summary>
    /// The server's answer: the end date of the unlock and the signature over the hardware id.
    /// </summary>
    [DataContract]
    public class UnlockResponse
    {
        [DataMember]
        public string UnlockDate { get; set; }

        [DataMember]
        public byte[] Signature { get; set; }

        [DataMember]
        public string AdditionalFlag { get; set; }
    }

    /// <summary>
    /// The server's certificate and the intermediate certificates that lead to the root.
    /// </summary>
    [DataContract]
    public class CertChain
    {
        [DataMember]
        public byte[] MainCert { get; set; }

        [DataMember]
        public byte[][] IntermediaCert { get; set; }
    }
}
