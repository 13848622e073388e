/*
 * Checks an R-instruction register write against a table of source IC, register and target IC
 * combinations, but only after the base rule accepts it. On the first match it attaches warning
 * W0004 to the first generated instruction. The source IC comes from the runtime type of Body, the
 * target from TargetBody, and Config can suppress the warning. The table has three entries, one
 * more than the F rule's: register 13 joins registers 5 and 7. As long as the base rule succeeds,
 * the method returns true whether or not a warning was added.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.BelnoRen.Core.Feeling;
using Quaneno.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Feeling専用のR命令のレジスタ書き込みルール
    /// </summary>
    internal class Rule_Change_Feeling_R : Rule_Change_R
    {
        /// <summary>
        /// Used only as the argument to the optimization check that decides whether the warning is
        /// attached.
        /// </summary>
        protected ConvertConfig Config { get; }
        /// <summary>
        /// Excuseメソッド
        /// </summary>
        /// <param name="instruction">変換情報</param>
        /// <returns>ルールの適用結果</returns>
        public override bool Excuse(Instruction instruction)
        {
            // False from the base rule is passed straight through, and no warning is considered.
            if (!base.Excuse(instruction)) return false;

            // A Body outside the five FM8PE types leaves this UNKNOWN, which matches no entry, so
            // no warning is ever added for it.
            var sourceBody = IcBodyTypes.UNKNOWN;
            ObjectUtils.Switch(
                ObjectUtils.Case<FM8PE57>(body => { sourceBody = IcBodyTypes.FM8PE57; }),
                ObjectUtils.Case<FM8PE56>(body => { sourceBody = IcBodyTypes.FM8PE56; }),
                ObjectUtils.Case<FM8PE55>(body => { sourceBody = IcBodyTypes.FM8PE55; }),
                ObjectUtils.Case<FM8PE54>(body => { sourceBody = IcBodyTypes.FM8PE54; }),
                ObjectUtils.Case<FM8PE53>(body => { sourceBody = IcBodyTypes.FM8PE53; })
            )(this.Body);

            // Register 13 has the same source ICs and unrestricted target as register 7; only
            // register 5 depends on the target IC.
            List<(IcBodyTypes[] sourceBody, int[] register, MaskRomId[][] targetBody)> acceptList =
                new List<(IcBodyTypes[] sourceBody, int[] register, MaskRomId[][] targetBody)>()
                {
                    //    05	TMRD
                    (sourceBody:
                        new IcBodyTypes[]{
                                IcBodyTypes.FM8PE53,
                                IcBodyTypes.FM8PE54,
                                IcBodyTypes.FM8PE55,
                                IcBodyTypes.FM8PE56,
                                IcBodyTypes.FM8PE57,},
                    register: new int[] { 5},
                    targetBody: new[]{
                            OptionFactory.NY8A050_COLLECTION_BODY,
                            OptionFactory.NY8A051_COLLECTION_BODY
                        }),
                    //    7	EXTINT
                    (sourceBody:new IcBodyTypes[]{ IcBodyTypes.FM8PE55, IcBodyTypes.FM8PE57 },
                    register: new int[] { 7 },
                    targetBody: null),
                    //    D	PORTCON
                    (sourceBody:new IcBodyTypes[]{ IcBodyTypes.FM8PE55, IcBodyTypes.FM8PE57 },
                    register: new int[] { 13 },
                    targetBody: null),
                };

            // Without a register number the table is skipped and the result is true.
            if (instruction.Register != null)
            {
                // The warning is written into QuanenoInstructions[0], so an empty list skips the
                // whole table.
                if (instruction.QuanenoInstructions.Count > 0)
                    foreach (var accept in acceptList)
                    {
                        if (accept.sourceBody.Any(body => body == sourceBody))
                        {
                            if (accept.register.Any(register => register == (instruction.Register ?? int.MaxValue)))
                            {
                                // An entry whose target collections do not contain TargetBody is
                                // skipped, and the next entry is tried instead of giving up.
                                if (accept.targetBody != null)
                                {
                                    if (!accept.targetBody.Any(bodys => bodys.Any(body => body == this.TargetBody))) continue;
                                }
                                // Example: a match on register 13 adds W0004 with "0x0D" unless
                                // the optimization check returns true.
                                if (!MessageFactory.OptimizationCodeSizeNotSupportRegisterAction(instruction,
                                 Config))
                                    instruction.QuanenoInstructions[0].Comment.Add(
                                        MessageFactory.GetMaessage(
                                            ErrorCode.W0004,
                                            $"0x{instruction.Register:X2}"
                                        )
                                    );
                                // The first match ends the scan, so no more than one warning is
                                // added.
                                return true;
                            }
                        }
                    }
            }

            // Reached when no entry matched; the write is still accepted.
            return true;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="body">変更後のIC</param>
        public Rule_Change_Feeling_R(IcBody body, ConvertConfig config) : base(body, config.TargetIcBody)
        {
            // The base class receives only config.TargetIcBody as the target, while the whole
            // config is kept for the warning check.
            this.Config = config;
        }
    }
}
