/*
 * Warns about a flagged register on an R-form instruction when an Elan source body, a register
 * number and a target body appear together in a built-in table. Excuse defers to the base rule
 * first, resolves Body's runtime type to an IcBodyTypes value, and checks each table entry in
 * order. On the first match it adds W0004 to the first converted instruction, unless
 * MessageFactory reports the code-size optimization case for the stored Config.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Rule;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{

    /// <summary>
    /// 代表将对應的暫存器的命令改為功能对等的指令存根
    /// </summary>
    class Rule_Change_Elan_R : Rule_Change_R
    {
        /// <summary>
        /// 您的轉換目標選項, 存取選項轉換器所有內建屬性
        /// </summary>
        protected ConvertConfig Config { get; }

        /// <summary>
        /// The result is false only when the base rule fails; once it passes, the method returns
        /// true with or without a warning.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            if (!base.Excuse(instruction))
                return false;

            //宣告要排除的號碼位址
            var exceptRegister = Quaneno.BelnoRen.Core.Elan.IcBodyTypes.UNKNOWN;

            // A source body that matches none of the five cases leaves the value at UNKNOWN, so it
            // can only match an entry listing UNKNOWN.
            ObjectUtils.Switch(
                ObjectUtils.Case<EM78P447S>(body => exceptRegister = Quaneno.BelnoRen.Core.Elan.IcBodyTypes.EM78P447S),
                ObjectUtils.Case<EM78P173N>(body => exceptRegister = Quaneno.BelnoRen.Core.Elan.IcBodyTypes.EM78P173N),
                ObjectUtils.Case<EM78P156K>(body => exceptRegister = Quaneno.BelnoRen.Core.Elan.IcBodyTypes.EM78P156K),
                ObjectUtils.Case<EM78P153S>(body => exceptRegister = Quaneno.BelnoRen.Core.Elan.IcBodyTypes.EM78P153S),
                ObjectUtils.Case<EM78P153K>(body => exceptRegister = Quaneno.BelnoRen.Core.Elan.IcBodyTypes.EM78P153K)
            )(Body);

            // Entry one flags register 5 for the listed Elan bodies when the target is in either
            // collection; entry two flags register 7 with a null collection, meaning any target.
            var special = new List<Tuple<Quaneno.BelnoRen.Core.Elan.IcBodyTypes[], int[], MaskRomId[][]>>()
            {
                Tuple.Create(new Quaneno.BelnoRen.Core.Elan.IcBodyTypes[]{
                    Quaneno.BelnoRen.Core.Elan.IcBodyTypes.EM78P153K,
                    Quaneno.BelnoRen.Core.Elan.IcBodyTypes.EM78P153S,
                    Quaneno.BelnoRen.Core.Elan.IcBodyTypes.EM78P156K,
                    Quaneno.BelnoRen.Core.Elan.IcBodyTypes.EM78P173N,
                    Quaneno.BelnoRen.Core.Elan.IcBodyTypes.EM78P447S,
                }, new[]{ 05 }, new[]{
                    Core.Factory.OptionFactory.NY8A050_COLLECTION_BODY,
                    Core.Factory.OptionFactory.NY8A051_COLLECTION_BODY,

                }),
                Tuple.Create(new Quaneno.BelnoRen.Core.Elan.IcBodyTypes[1], new[]{ 07 }, (MaskRomId[][])null),
            };

            // The warning is attached to QuanenoInstructions[0], so at least one converted
            // instruction must exist.
            if (instruction. Register != null && instruction.QuanenoInstructions.Count > 0)
            {
                foreach (var t in special)
                {
                    if (t.Item1.Any(body => body == exceptRegister))
                    {
                        // For example, an EM78P447S source body, register 5 and a target body from
                        // the NY8A051 collection satisfy both tests of the first entry.
                        if (t.Item2.Any(register => register == instruction.Register)
                            && (t.Item3 == null || t.Item3.Any(bodys => bodys.Any(body => body == TargetBody))))
                        {
                            // When the code-size optimization case applies, the warning is skipped
                            // but the method still returns true.
                            if (!MessageFactory.OptimizationCodeSizeNotSupportRegisterAction(instruction, Config))
                            {
                                instruction.QuanenoInstructions[0].Comment.Add(
                                    MessageFactory.GetMaessage(ErrorCode.W0004, string.Format("0x{0:X2}", instruction.Register))
                                );
                            }
                            return true;
                        }
                    }

                }
            }
            

            return true;
        }

        /// <summary>
        /// regular initialize rule
        /// </summary>
        public Rule_Change_Elan_R(IcBody body, ConvertConfig config) : base(body, config.TargetIcBody)
        {
            // Config is kept so that the message factory can read the conversion options.
            Config = config;
        }

    }
}
