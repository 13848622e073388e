/*
 * Adds a device-specific register warning on top of the base R-change check. Once the base check
 * passes, the source body is classified by its runtime type into an IcBodyTypes value. A table of
 * rows, each holding source bodies, register addresses and allowed target bodies, is then scanned
 * for the instruction's register. A matching row may attach warning W0004 to the first emitted
 * instruction. Every path past the base check returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.Util;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Microchip;

namespace Quaneno.BelnoRen.Core.Rule {
    class Rule_Change_Microchip_R : Rule_Change_R {
        /// <summary>
        /// Kept from the constructor so the code-size optimization check can read the conversion
        /// settings.
        /// </summary>
        protected ConvertConfig Config { get; }
        public override bool Excuse(Instruction instruction) {
            if (!base.Excuse(instruction)) return false;

            // Stays UNKNOWN when none of the Case lambdas runs; UNKNOWN appears in no table row,
            // so such bodies never get the warning.
            var icBodyTypes = IcBodyTypes.UNKNOWN;
            {
                ObjectUtils.Switch(
                    new[] {
                        ObjectUtils.Case<PIC12F509>((body) => icBodyTypes = IcBodyTypes.PIC12F509),
                        ObjectUtils.Case<PIC12F508>((body) => icBodyTypes = IcBodyTypes.PIC12F508),
                        ObjectUtils.Case<PIC16C57>((body) => icBodyTypes = IcBodyTypes.PIC16C57),
                        ObjectUtils.Case<PIC16C56>((body) => icBodyTypes = IcBodyTypes.PIC16C56),
                        ObjectUtils.Case<PIC16C54>((body) => icBodyTypes = IcBodyTypes.PIC16C54)
                    }
                )(Body);
            }

            // Rows are tried in order, and a null third item accepts any target body. Example: a
            // PIC16C57 source with register 0x05 and a target outside both NY8A050/NY8A051
            // collections skips row one and then fails row two, whose only register is 0x07, so no
            // warning is added.
            var catchPicMapList = new List<Tuple<IcBodyTypes[], int[], MaskRomId[][]>>()
            {
                Tuple.Create(
                    new[]{
                        IcBodyTypes.PIC16C54,
                        IcBodyTypes.PIC16C56,
                        IcBodyTypes.PIC16C57,
                        IcBodyTypes.PIC12F508,
                        IcBodyTypes.PIC12F509,
                    },
                    new[]{
                        0x05
                    },
                    new[]{
                        OptionFactory.NY8A050_COLLECTION_BODY,
                        OptionFactory.NY8A051_COLLECTION_BODY
                    }
                ),
                Tuple.Create(
                    new[]{
                        IcBodyTypes.PIC16C57,
                    },
                    new[]{
                        0x07
                    },
                    null as MaskRomId[][]
                ),
            };

            // Element 0 of QuanenoInstructions receives the warning, so a null register or an
            // empty list skips the scan.
            if (instruction.Register != null && instruction.QuanenoInstructions.Count > 0) {
                foreach (var picMap in catchPicMapList) {
                    if (picMap.Item1.Any(body => body == icBodyTypes)) {
                        if (picMap.Item2.Any(register => register == instruction.Register)) {
                            if (picMap.Item3 != null) {//完全一致の情報&アセンブラのチェック
                                if (!picMap.Item3.Any(bodys => bodys.Any(body => body == this.TargetBody))) {
                                    continue;
                                }
                            }
                            if (!MessageFactory.OptimizationCodeSizeNotSupportRegisterAction(instruction, this.Config)) {
                                instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0004, string.Format("0x{0:X2}", instruction.Register)));
                            }
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        public Rule_Change_Microchip_R(IcBody body, ConvertConfig config) : base(body, config.TargetIcBody) {
            Config = config;
        }

    }
}
