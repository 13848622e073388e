/*
 * Adds an IsOtp check to IMaskRom: true only when the body and the OtpManager entry found by its
 * Id string both exist with a known chip family.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal static class BodyUtility
    {
        public static bool IsOtp(this IMaskRom body)
        {
            if (body == null || body.Family == ChipFamily.Unknown)
            {
                return false;
            }

            var otp = OtpManager.GetBody(body.Id.ToString());
            if (otp == null || otp.Family == ChipFamily.Unknown)
            {
                return false;
            }
            return true;
        }
    }
}
