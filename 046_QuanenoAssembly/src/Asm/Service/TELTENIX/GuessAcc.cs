/*
 * Tracks what is known of the accumulator across a run of TELTENIX instructions. An lda with a
 * literal immediate makes all eight bits known, and an ora with a literal immediate makes its set
 * bits known. sta keeps the current state, and any other instruction forgets it, including lda or
 * ora without a literal immediate.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.TELTENIX.Expressions;
using Quaneno.Assembly.Chips;
using System;

namespace Quaneno.Assembly.Asm.Service.TELTENIX {
    class GuessAcc : TELTENIXInstructionRuleBase {

        public int AccValue = 0;
        public int AccKnownMask = 0;

        /// <summary>
        /// The values are 0, 1 and 3, so AllBitKnown includes the SomeBitKnown bit and
        /// HasFlag(SomeBitKnown) is true for both known states.
        /// </summary>
        [Flags]
        public enum AccStatus {
            AllBitUnknown = 0,
            SomeBitKnown,
            AllBitKnown = SomeBitKnown + 2,
        }

        public AccStatus Status = AccStatus.AllBitUnknown;


        public override void Execute(ISrcLoc srcLoc, ITelteNixInstruction instruction, IExpression[] expressions)
        {
            NumberExpression imm;

            if(InstructionIs(instruction, "lda")) {
                if((imm=GetImmediate(expressions))!=null) {
                    AccValue = imm.Num;
                    AccKnownMask = 0xFF;
                    Status = AccStatus.AllBitKnown;
                    return;
                }
            }
            

            if (InstructionIs(instruction, "ora")) {
                if ((imm = GetImmediate(expressions)) != null) {
                    // After lda #0x10, an ora #0x03 gives AccValue 0x13 and keeps AllBitKnown.
                    // From the unknown state, ora #0x03 leaves only the bits 0x03 known, as set.
                    if (Status.HasFlag(AccStatus.SomeBitKnown)) {
                        AccValue |= imm.Num;
                        AccKnownMask |= imm.Num;
                    }
                    else {
                        AccValue = imm.Num;
                        AccKnownMask = imm.Num;
                        Status = AccStatus.SomeBitKnown;
                    }
                    return;
                }
            }


            if(!InstructionIs(instruction,"sta")) {
                SetAccToUnknown();
            }
        }
        public void SetAccToUnknown() {
            AccValue = 0;
            AccKnownMask = 0x00;
            Status = AccStatus.AllBitUnknown;
        }
    }


}
