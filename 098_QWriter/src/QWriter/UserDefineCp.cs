/*
 * Pairs an Otp with a code number string; both are set at construction and read-only afterward.
 */
using Quaneno.Core;

namespace QWriter
{
    internal class UserDefineCp
    {
        internal UserDefineCp(Otp otp, string codeNumber)
        {
            this.UserDefineOtp = otp;
            this.CodeNumber = codeNumber;
        }

        internal Otp UserDefineOtp { get; }
        internal string CodeNumber { get; }
    }
}
