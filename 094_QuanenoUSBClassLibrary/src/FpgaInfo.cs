/*
 * Wraps raw FPGA status values from a device into typed properties, and checks through
 * SupportsAttribute markings on enum members whether an FPGA type works with a chip family.
 */
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using System.Linq;

namespace Quaneno.USBClassLibrary
{
    public class FpgaInfo
    {
        public bool ConfirmOk { get; }
        public OtpWriterCfpgaType Type { get; }
        public int Version { get; }
        public int Checksum { get; }

        internal FpgaInfo(int confirmCode, int type, int version, int checksum)
        {
            // Only the exact value 0xAA55 counts as confirmed; any other code sets ConfirmOk
            // false.
            ConfirmOk = confirmCode == 0xAA55;
            switch (type)
            {
                case 1:
                    Type = OtpWriterCfpgaType.Speech;
                    break;
                case 2:
                    Type = OtpWriterCfpgaType.Mcu;
                    break;
                default:
                    Type = OtpWriterCfpgaType.Unknown;
                    break;
            }
            Version = version;
            Checksum = checksum;
        }

        internal static bool IsSupports(OtpWriterCfpgaType fpgaType, ChipFamily family)
        {
            // Looks up the enum field by name so its attributes can be read; a value with no named
            // member yields false.
            var member = typeof(OtpWriterCfpgaType).GetMember(fpgaType.ToString()).FirstOrDefault();
            if (member != null)
            {
                var attributes = member.GetCustomAttributes(typeof(SupportsAttribute), false).Cast<SupportsAttribute>();
                if (attributes.Any(attr => attr.Family == family))
                    return true;
            }
            return false;
        }
    }
}
