/*
 * Does the same as the R change rule for the S change, with warning W0015 and a single-row table.
 * Only PIC16C54, PIC16C56 or PIC16C57 sources using register 0x05 while targeting a body in the
 * NY8A050 or NY8A051 collection can raise the warning. PIC12F508/509 sources never match here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.Util;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Microchip;

namespace Quaneno.BelnoRen.Core.Rule {
    class Rule_Change_Microchip_S : Rule_Change_S {
        protected ConvertConfig Config { get; }
        public override bool Excuse(Instruction instruction) {
            if (!base.Excuse(instruction)) return false;
            // Left as UNKNOWN for any other body type, and no row matches that.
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

            var catchPicMapList = new List<Tuple<IcBodyTypes[], int[], MaskRomId[][]>>()
            {
                Tuple.Create(
                    new[]{
                        IcBodyTypes.PIC16C54,
                        IcBodyTypes.PIC16C56,
                        IcBodyTypes.PIC16C57,
                    },
                    new[]{
                        0x05
                    },
                    new[]{
                        OptionFactory.NY8A050_COLLECTION_BODY,
                        OptionFactory.NY8A051_COLLECTION_BODY
                    }
                ),
            };

            // The warning is written to element 0, so a null register or no emitted instructions
            // bypasses it.
            if (instruction.Register != null && instruction.QuanenoInstructions.Count > 0) {
                foreach (var picMap in catchPicMapList) {
                    if (picMap.Item1.Any(body => body == icBodyTypes)) {
                        if (picMap.Item2.Any(register => register == instruction.Register)) {
                            if (picMap.Item3 != null) {//完全一致の情報&アセンブラのチェック
                                if (!picMap.Item3.Any(bodys => bodys.Any(body => body == this.TargetBody))) {
                                    continue;
                                }
                            }
                            // The warning is added only when this check returns false; either way
                            // a matched row ends the scan with true.
                            if (!MessageFactory.OptimizationCodeSizeNotSupportRegisterAction(instruction, this.Config)) {

                                instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0015, string.Format("0x{0:X2}", instruction.Register)));
                            }
                            return true;
                        }
                    }
                }
            }

            // Reached when nothing matched; only the base rule can reject an instruction.
            return true;
        }

        public Rule_Change_Microchip_S(IcBody body, ConvertConfig config) : base(body, config.TargetIcBody) {
            Config = config;
        }

    }
}
