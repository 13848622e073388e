/*
 * Checks an F-instruction register write against a table of source IC, register and target IC
 * combinations, but only after the base rule accepts it. On the first match it attaches warning
 * W0014 to the first generated instruction. The source IC comes from the runtime type of Body and
 * the target IC from TargetBody, and Config decides whether the warning is suppressed. Once the
 * base rule succeeds the result is always true, so the table can add warnings but never rejects an
 * instruction.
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
    /// Feeling専用のF命令のレジスタ書き込みルール
    /// </summary>
    internal class Rule_Change_Feeling_F : Rule_Change_F
    {
        /// <summary>
        /// Kept from the constructor only to pass to
        /// MessageFactory.OptimizationCodeSizeNotSupportRegisterAction when deciding whether to add
        /// the warning.
        /// </summary>
        protected ConvertConfig Config { get; }

        /// <summary>
        /// Excuseメソッド
        /// </summary>
        /// <param name="instruction">変換情報</param>
        /// <returns>ルールの適用結果</returns>
        public override bool Excuse(Instruction instruction)
        {
            // A base rejection ends here with false and no warning; this is the only path that
            // returns false.
            if (!base.Excuse(instruction)) return false;

            // Stays UNKNOWN when Body matches none of the five cases; no table entry lists
            // UNKNOWN, so such bodies never get a warning.
            var sourceBody = IcBodyTypes.UNKNOWN;
            ObjectUtils.Switch(
                ObjectUtils.Case<FM8PE57>(body => { sourceBody = IcBodyTypes.FM8PE57; }),
                ObjectUtils.Case<FM8PE56>(body => { sourceBody = IcBodyTypes.FM8PE56; }),
                ObjectUtils.Case<FM8PE55>(body => { sourceBody = IcBodyTypes.FM8PE55; }),
                ObjectUtils.Case<FM8PE54>(body => { sourceBody = IcBodyTypes.FM8PE54; }),
                ObjectUtils.Case<FM8PE53>(body => { sourceBody = IcBodyTypes.FM8PE53; })
            )(this.Body);

            // Each entry pairs source ICs and register numbers with arrays of target IC
            // collections, and a null targetBody accepts any target. The list is rebuilt on every
            // call.
            List<(IcBodyTypes[] sourceBody, int[] register, MaskRomId[][] targetBody)> acceptList =
                new List<(IcBodyTypes[] sourceBody, int[] register, MaskRomId[][] targetBody)>
                {
                    //    05	TMRD
                    (sourceBody:new IcBodyTypes[]{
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
                };

            // A write with no register number gets no warning.
            if (instruction.Register != null)
            {
                // Guards the QuanenoInstructions[0] access below; when nothing was generated, no
                // warning is attached.
                if (instruction.QuanenoInstructions.Count > 0)
                foreach (var accept in acceptList)
                {
                    if (accept.sourceBody.Any(body => body == sourceBody))
                    {
                        if (accept.register.Any(register => register == (instruction.Register ?? int.MaxValue)))
                        {
                            // Example: register 5 from FM8PE53 warns only when TargetBody is in
                            // one of the two NY8A05x collections, while register 7 from FM8PE55
                            // warns for any target.
                            if (accept.targetBody != null)
                            {
                                if (!accept.targetBody.Any(bodys => bodys.Any(body => body == this.TargetBody))) continue;
                            }
                            // The message carries the register as two-digit uppercase hex, so
                            // register 7 becomes "0x07".
                            if (!MessageFactory.OptimizationCodeSizeNotSupportRegisterAction(instruction,Config))
                                instruction.QuanenoInstructions[0].Comment.Add(
                                MessageFactory.GetMaessage(
                                    ErrorCode.W0014,
                                    $"0x{instruction.Register:X2}"
                                )
                            );
                            // Stops at the first matching entry, so at most one warning is added
                            // per call.
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="body">変更後のIC</param>
        public Rule_Change_Feeling_F(IcBody body, ConvertConfig config) : base(body, config.TargetIcBody)
        {
            this.Config = config;
        }
    }
}
