/*
 * Warns W20021 at each relocation that refers to the symbol _eeprom_write, unless the chip body is
 * G0017.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Core.Relocs.Validator
{
    internal class NY8EepromTimeoutRule : ValidateRule
    {
        public NY8EepromTimeoutRule(LinkContext context) : base(context)
        {
        }

        protected override void ExecuteRule(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName)
        {
            if (EEPROM_SupportTimeout(context.IcBody.Id) && relocSymbolName == "_eeprom_write")
            {
                RelocError(sectionOffset + offset, MessageCode.W20021);
            }
        }

        /// <summary>
        /// Only G0017 returns false; every other body, undefined ones included, counts as
        /// supporting the timeout.
        /// </summary>
        private bool EEPROM_SupportTimeout(MaskRomId body)
        {
            if (body == MaskRomId.G0017)
            {
                return false;
            }

            return true;
        }
    }
}
