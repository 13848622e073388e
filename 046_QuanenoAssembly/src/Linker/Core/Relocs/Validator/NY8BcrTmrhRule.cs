/*
 * Reports error E00208 when a relocated instruction with opcode field 0x1C00 or 0x1800 addresses
 * one of the chip's R-page registers named TM or PWM and ending in RH. The register addresses are
 * loaded once from the chip's register XML on the first call and reused for every later call.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Linker.Core.Relocs.Validator
{
    internal class NY8BcrTmrhRule : ValidateRule
    {
        private List<int> tmrhAddressList;

        public NY8BcrTmrhRule(LinkContext context) : base(context)
        {
        }

        protected override void ExecuteRule(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName)
        {
            if (tmrhAddressList == null)
            {
                var regXmlFile = new NY8RegisterXmlSource();
                var register = regXmlFile.LoadIc(context.IcBody.Id);
                // Matches names that start with TM or PWM and end with RH.
                var timerPwmDoubleBufferRegPattern = new Regex("^(TM|PWM).*RH$");
                tmrhAddressList = new List<int>();
                foreach (var reg in register.Registers)
                {
                    if (reg.Page == "R" && timerPwmDoubleBufferRegPattern.IsMatch(reg.Name))
                    {
                        tmrhAddressList.Add(reg.Address);
                    }
                }
            }

            // Bits 10 to 13 hold the opcode field and bits 0 to 6 the register address; 0x1C00 and
            // 0x1800 are the values NY8IntfBitOperateRule reports as BCR and BSR. For example,
            // 0x1C05 gives field 0x1C00 and address 5.
            var messageOfReg = code & 0x3C00;
            var addressOfReg = code & 0x007F;
            if (tmrhAddressList.Contains(addressOfReg))
            {
                if (messageOfReg == 0x1C00 || messageOfReg == 0x1800)
                {
                    RelocError(sectionOffset + offset, MessageCode.E00208, "'='");
                }
            }
        }
    }
}
