/*
 * Renders each instruction's bytes as space-separated two-digit hex for byte-addressed input;
 * everything else comes from the base output.
 */
using Quaneno.Assembly.Disa;
using System.IO;

namespace Quaneno.Assembly.Disa.Outputs
{
    class ByteModeOutput : AbstractDisaOutput
    {
        public ByteModeOutput(DisaConfig config, TextWriter writer, IInstTextConverter instTextConverter)
            : base(config, writer, instTextConverter)
        {
        }

        protected override string GetCodeText(IDisaDataImp data)
        {
            byte[] codeData = data.GetByteData();
            if (codeData == null || codeData.Length == 0)
            {
                return string.Empty;
            }
            var sb = new System.Text.StringBuilder();
            foreach (byte code in codeData)
            {
                sb.AppendFormat(" {0:x2}", code);
            }
            // Each byte adds a leading space, which is cut here: {0x12, 0xab} gives "12 ab".
            return sb.ToString(1, sb.Length - 1);
        }
    }
}
