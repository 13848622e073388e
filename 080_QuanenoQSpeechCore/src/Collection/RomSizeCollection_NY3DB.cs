/*
 * Supplies the NY3DB body list and replaces the OTP size formula, while mask ROM bodies still use
 * the base word count. NY3PD derives from this class and so inherits the same formula.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;

    public class RomSizeCollection_NY3DB : RomSizeCollection
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY3D005C,
                    ICBody.NY3D010C,
                    ICBody.NY3D016C,
                    ICBody.NY3D021C,
                    ICBody.NY3D032C,
                    ICBody.NY3D043C,
                    ICBody.NY3D054C,
                    ICBody.NY3D065C,
                    ICBody.NY3D076C,
                    ICBody.NY3D087C,
                    ICBody.NY3D100C,
                    ICBody.NY3D115C,

                    ICBody.NY3P005J,
                    ICBody.NY3P010J,
                    ICBody.NY3P016J,
                    ICBody.NY3P035J,
                    ICBody.NY3P065J,
                    ICBody.NY3P087J,
                    ICBody.NY3P115J,

                    ICBody.NY3P016C,
                    ICBody.NY3P035C,
                    ICBody.NY3P065C,
                    ICBody.NY3P087C,
                    ICBody.NY3P115C
                };
            }
        }

        protected override int CalculateOtpRomSize(Otp otp, bool sizeAlignment = true)
        {
            if (!sizeAlignment)
            {
                // Unaligned size is simply the byte count above 4224.
                return otp.RomSizeInByte - 4224;
            }

            // Takes the bytes above 4224, converts them to bits, and divides by 5 rounding up.
            // Example: 4226 bytes gives 2 bytes, which is 16 bits; 16 % 5 = 1, so 4 is added and
            // 20 / 5 = 4.
            return ((otp.RomSizeInByte - 4224) * 8 + (((otp.RomSizeInByte - 4224) * 8 % 5 == 0) ? 0 : 5 - ((otp.RomSizeInByte - 4224) * 8 % 5))) / 5;
        }
    }
}
