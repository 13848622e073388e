/*
 * Renders output for word-addressed input: byte offsets handed in are halved to word addresses,
 * and code bytes are shown as 16-bit words.
 */
using Quaneno.Assembly.Disa;
using System.IO;

namespace Quaneno.Assembly.Disa.Outputs
{
    class WordModeOutput : AbstractDisaOutput
    {
        public WordModeOutput(DisaConfig config, TextWriter writer, IInstTextConverter instTextConverter)
            : base(config, writer, instTextConverter)
        {
        }

        public override void AddOrg(int address)
        {
            address /= 2;
            base.AddOrg(address);
        }

        public override void OutLabel(int offset, string name)
        {
            offset /= 2;
            base.OutLabel(offset, name);
        }

        protected override string GetAddrText(IDisaDataImp data)
        {
            int addr = data.GetAddress();
            if (addr == -1)
            {
                // Pseudo lines have address -1; eight spaces keep the code column aligned with the
                // eight-digit addresses.
                return "        ";
            }
            return string.Format("{0:x8}", addr / 2);
        }

        protected override string GetCodeText(IDisaDataImp data)
        {
            byte[] codeData = data.GetByteData();
            if (codeData == null || codeData.Length == 0)
            {
                return string.Empty;
            }
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < codeData.Length; i += 2)
            {
                // Each little-endian pair prints its high byte first, so {0x34, 0x12} gives
                // "1234"; the loop reads the bytes in pairs.
                sb.AppendFormat(" {0:x2}{1:x2}", codeData[i + 1], codeData[i]);
            }
            return sb.ToString(1, sb.Length - 1);
        }
    }
}
