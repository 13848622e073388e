/*
 * Reports E00201 for instructions that target register 15, or register 31 on chips that have
 * INTE2, when they use a register-to-register opcode with the destination bit set, or a BCR or
 * BSR. Whether the chip has INTE2 is read once from its register XML and cached in the nullable
 * field.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Linker.Core.Relocs.Validator
{
    internal class NY8IntfBitOperateRule : ValidateRule
    {
        private bool? _hasINTE2;

        public NY8IntfBitOperateRule(LinkContext context) : base(context)
        {
        }

        protected override void ExecuteRule(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName)
        {
            // Bits 8 to 13 hold the opcode field, bits 0 to 6 the register index and bit 7 the
            // destination select.
            var field = code & 16128;
            var regIndex = code & 127;
            var destSelBit = code & 128;
            destSelBit >>= 7;
            if (!_hasINTE2.HasValue)
            {
                var source = new NY8RegisterXmlSource();
                this._hasINTE2 = new bool?(source.HasINTE2(context.IcBody.Id));
            }

            // && binds tighter than ||, so register 15 is checked on every chip and register 31
            // only when INTE2 exists.
            if (regIndex == 15 || regIndex == 31 && _hasINTE2.Value)
            {
                if (NY8RegisterDefinition.IsOpcodeCanMov_R_To_R(field) && destSelBit == 1)
                {
                    RelocError(sectionOffset + offset, MessageCode.E00201, "&=");
                }

                // A narrower mask covering bits 10 to 13: for example, code 0x1C0F gives 0x1C00
                // (7168) and is reported as BCR.
                field = code & 15360;
                if (field == 7168)
                {
                    RelocError(sectionOffset + offset, MessageCode.E00201, "BCR");
                }
                else if (field == 6144)
                {
                    RelocError(sectionOffset + offset, MessageCode.E00201, "BSR");
                }
            }
        }
    }
}
