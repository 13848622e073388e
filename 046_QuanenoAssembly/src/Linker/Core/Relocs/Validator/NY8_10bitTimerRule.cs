/*
 * Warns when code accesses the low byte of a 10-bit timer or PWM value but never accesses the
 * register that holds its high 2 bits. The constructor builds up to three composite timers from
 * the chip's register data, each pairing one high-bits register with its low-byte registers.
 * ExecuteRule decodes each relocated instruction into a register page and address, and passes it
 * to CheckRegisterAccess, which records which half was touched. Finish runs after all instructions
 * and reports W32771 for each timer whose low byte was accessed without its high register.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Quaneno.Assembly.Chips;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Core.Relocs.Validator
{
    internal class NY8_10bitTimerRule : ValidateRule
    {
        [DebuggerDisplay("CompositeTimer {Hi2BitRegister.Name}")]
        private class CompositeTimer
        {
            public readonly NY8RegisterXmlReg Hi2BitRegister;
            public bool Hi2BitHasAccess;
            /// <summary>
            /// Only the last matching instruction's offset is kept, because later accesses
            /// overwrite it, so the warning points there.
            /// </summary>
            public int Low8bitAccessInstructionOffset;
            public bool Low8bitHasAccess;
            /// <summary>
            /// Name of the low-byte register matched last, used as the warning argument.
            /// </summary>
            public string Low8BitName;
            public readonly List<NY8RegisterXmlReg> LowByteList = new List<NY8RegisterXmlReg>();

            public CompositeTimer(NY8RegisterXmlReg hi2byteRegister)
            {
                Hi2BitRegister = hi2byteRegister;
            }
        }

        private readonly IRiscInstruction movar;
        private readonly IRiscInstruction clrr;
        private readonly IRiscInstruction sfun;
        private readonly List<CompositeTimer> compositeTimerList = new List<CompositeTimer>();

        public NY8_10bitTimerRule(LinkContext context)
            : base(context)
        {
            var instructionSet = (RiscInstructionSet)MicronChipManager.GetChip(context.IcBody.Id).InstructionSet;
            movar = instructionSet.Get("movar");
            sfun = instructionSet.Get("sfun");
            clrr = instructionSet.Get("clrr");

            var id = context.IcBody.Id;
            var registerData = new NY8RegisterXmlSource();

            var register = registerData.GetRegister(id, "TMRH");
            if (register != null)
            {
                var timer = new CompositeTimer(register);
                timer.LowByteList.AddRange(registerData.GetRegisters(id, "PWM1DUTY", "PWM2DUTY", "TMR1", "TMR2"));
                compositeTimerList.Add(timer);
            }

            // Of the alternative names, only the first register that GetRegisters returns becomes
            // the high register; a timer is added only when one exists.
            register = registerData.GetRegisters(id, "TM3RH", "TM34RH", "PWM3RH", "TM4RH").FirstOrDefault();
            if (register != null)
            {
                var timer = new CompositeTimer(register);
                timer.LowByteList.AddRange(registerData.GetRegisters(id, "PWM3DUTY", "PWM4DUTY", "TMR3", "TMR4"));
                compositeTimerList.Add(timer);
            }

            register = registerData.GetRegisters(id, "TM5RH", "PWM5RH").FirstOrDefault();
            if (register != null)
            {
                var timer = new CompositeTimer(register);
                timer.LowByteList.AddRange(registerData.GetRegisters(id, "PWM5DUTY", "TMR5"));
                compositeTimerList.Add(timer);
            }
        }

        /// <summary>
        /// The flags only ever change from false to true, so any single access anywhere in the code
        /// counts for the whole link.
        /// </summary>
        public void CheckRegisterAccess(string page, int address, int codeOffset)
        {
            foreach (var compositeTimer in compositeTimerList)
            {
                // A match needs both the page and the address, because the same address can occur
                // in the R and S pages.
                if (compositeTimer.Hi2BitRegister.Page == page && compositeTimer.Hi2BitRegister.Address == address)
                {
                    compositeTimer.Hi2BitHasAccess = true;
                }
                foreach (var timerRegister in compositeTimer.LowByteList)
                {
                    if (timerRegister.Page != page || timerRegister.Address != address)
                    {
                        continue;
                    }
                    compositeTimer.Low8bitHasAccess = true;
                    compositeTimer.Low8bitAccessInstructionOffset = codeOffset;
                    compositeTimer.Low8BitName = timerRegister.Name;
                }
            }
        }

        public override void Finish()
        {
            foreach (var compositeTimer in compositeTimerList)
            {
                // The check waits until Finish because access state builds up over every
                // instruction; a high-register access that comes after the low-byte one still
                // suppresses the warning.
                if (compositeTimer.Low8bitHasAccess && !compositeTimer.Hi2BitHasAccess)
                {
                    RelocError(compositeTimer.Low8bitAccessInstructionOffset, MessageCode.W32771,
                        compositeTimer.Low8BitName);
                }
            }
            // The base Finish still runs after the timer warnings are reported.
            base.Finish();
        }

        protected override void ExecuteRule(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName)
        {
            // The branches are tested in order and the first match decides the address, so an
            // opcode that fits several forms is read by the earliest one.
            if (IsInstruction(movar, code))
            {
                var address = GetOperand1(movar, code);
                CheckRegisterAccess("R", address, sectionOffset + offset);
            }
            else if (NY8RegisterDefinition.IsOpcodeCanMov_R_To_R(code & 0xFF00))
            {
                var address = code & 0x7F;
                CheckRegisterAccess("R", address, sectionOffset + offset);
            }
            else if (IsInstruction(clrr, code))
            {
                var address = GetOperand1(clrr, code);
                CheckRegisterAccess("R", address, sectionOffset + offset);
            }
            else if (IsInstruction(sfun, code))
            {
                // Only sfun targets the S page; every other branch looks up registers in the R
                // page.
                var address = GetOperand1(sfun, code);
                CheckRegisterAccess("S", address, sectionOffset + offset);
            }
        }
    }
}
