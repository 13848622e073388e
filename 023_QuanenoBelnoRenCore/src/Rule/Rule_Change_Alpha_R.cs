/*
 * Three conversion rules wrap the R, F and S change rules with a warning pass that depends on the
 * target. Each Excuse first runs the base conversion and returns false only when that fails;
 * otherwise it returns true. After a success it turns the source Body into an IcBodyTypes value,
 * then scans a table of source body types, register numbers and optional target MaskRomId groups.
 * The first row that matches all three adds one warning (W0004 for R, W0014 for F, W0015 for S) to
 * the first converted entry, unless MessageFactory's code-size check answers true.
 */
using Quaneno.BelnoRen.Core.Alpha;
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using static Quaneno.Util.ObjectUtils;

namespace Quaneno.BelnoRen.Core.Rule
{
    // Alpha series 無法轉換 runtime bit • mask 有差異會不穩定
    class Rule_Change_Alpha_R : Rule_Change_R
    {
        /// <summary>
        /// Kept whole for the MessageFactory check; the base constructor receives only its
        /// TargetIcBody.
        /// </summary>
        protected ConvertConfig Config { get; }

        public override bool Excuse(Instruction instruction)
        {
            // A failed base conversion ends here, with no table lookup and no warning.
            if(!base.Excuse(instruction))
            {
                return false;
            }

            // Stays UNKNOWN when Body is none of the five listed classes; no table row lists
            // UNKNOWN, so such bodies never get a warning.
            var targetBodyTypes = IcBodyTypes.UNKNOWN;

            // Each Case pairs a body class with its IcBodyTypes value; the composed switch is
            // applied to the source Body.
            Switch(
                Case<AM8EB157X>(body => targetBodyTypes = IcBodyTypes.AM8EB157X),
                Case<AM8EB156X>(body => targetBodyTypes = IcBodyTypes.AM8EB156X),
                Case<AM8EB153X>(body => targetBodyTypes = IcBodyTypes.AM8EB153X),
                Case<AM8EB151X>(body => targetBodyTypes = IcBodyTypes.AM8EB151X),
                Case<AM8EB150X>(body => targetBodyTypes = IcBodyTypes.AM8EB150X)
            )(Body);

            // Each row holds source body types, register numbers and, when not null, groups of
            // target MaskRomIds that TargetBody must belong to. For example, AM8EB150X with
            // register 13 warns for any target, while register 5 on AM8EB153X warns only when
            // TargetBody is in the NY8A050 or NY8A051 collection.
            var errorClass = new List<Tuple<IcBodyTypes[], int[], MaskRomId[][]>>
            {
                Tuple.Create(new[] { IcBodyTypes.AM8EB150X }, new[] { 13 }, default(MaskRomId[][])),
                Tuple.Create(new[] { IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X }, new[] { 5 }, new[] { OptionFactory.NY8A050_COLLECTION_BODY, OptionFactory.NY8A051_COLLECTION_BODY }),
                Tuple.Create(new[] { IcBodyTypes.AM8EB157X }, new[] { 7, 8, 9, 10, 11, 12 }, default(MaskRomId[][])),
            };

            // The warning is attached to entry 0, so both a register number and at least one
            // converted entry are required; otherwise the rule just succeeds.
            if (instruction.Register.HasValue && instruction.QuanenoInstructions.Count > 0)
            {
                foreach (var @class in errorClass)
                {
                    if (@class.Item1.Any(body => body == targetBodyTypes))
                    {
                        if(@class.Item2.Any(register => register == instruction.Register))
                        {
                            // A null group list means the row applies to every target body.
                            if (@class.Item3 != default(MaskRomId[][]))
                            {
                                if (!@class.Item3.Any(bodys => bodys.Any(body => body == TargetBody)))
                                {
                                    // A row whose target groups exclude TargetBody is skipped, and
                                    // later rows are still tried.
                                    continue;
                                }
                            }

                            // When this check returns true for the instruction and Config, the
                            // warning is left out but the rule still succeeds.
                            if(!MessageFactory.OptimizationCodeSizeNotSupportRegisterAction(instruction, Config))
                            {
                                // The register is printed as two hex digits, so register 13 gives
                                // 0x0D.
                                instruction.QuanenoInstructions[0].Comment.Add(
                                    MessageFactory.GetMaessage(ErrorCode.W0004, $"0x{instruction.Register:X2}")
                                );
                            }

                            // Only the first matching row counts, so one instruction gets at most
                            // one warning here.
                            return true;
                        }
                    }
                }
            }

            // The return value depends only on the base conversion; the table lookup affects just
            // the comments.
            return true;
        }

        public Rule_Change_Alpha_R(IcBody body, ConvertConfig config) : base(body, config.TargetIcBody)
        {
            Config = config;
        }
    }

    /// <summary>
    /// Same flow as the R rule, with its own table and warning W0014.
    /// </summary>
    internal class Rule_Change_Alpha_F : Rule_Change_F
    {
        protected ConvertConfig Config { get; }

        public override bool Excuse(Instruction instruction)
        {
            if (!base.Excuse(instruction))
            {
                return false;
            }

            var targetBodyTypes = IcBodyTypes.UNKNOWN;

            Switch(
                Case<AM8EB157X>(body => targetBodyTypes = IcBodyTypes.AM8EB157X),
                Case<AM8EB156X>(body => targetBodyTypes = IcBodyTypes.AM8EB156X),
                Case<AM8EB153X>(body => targetBodyTypes = IcBodyTypes.AM8EB153X),
                Case<AM8EB151X>(body => targetBodyTypes = IcBodyTypes.AM8EB151X),
                Case<AM8EB150X>(body => targetBodyTypes = IcBodyTypes.AM8EB150X)
            )(Body);

            // Register 7 on AM8EB157X warns for any target; register 8 on AM8EB156X or AM8EB157X
            // warns only for targets in the NY8A050, NY8A051 or NY8A053 collections.
            var errorClass = new List<Tuple<IcBodyTypes[], int[], MaskRomId[][]>>
            {
                Tuple.Create(new[] { IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X }, new[] { 5 }, new[] { OptionFactory.NY8A050_COLLECTION_BODY, OptionFactory.NY8A051_COLLECTION_BODY }),
                Tuple.Create(new[] { IcBodyTypes.AM8EB157X }, new[] { 7 }, default(MaskRomId[][])),
                Tuple.Create(new[] { IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X }, new[] { 8 }, new[] { OptionFactory.NY8A050_COLLECTION_BODY, OptionFactory.NY8A051_COLLECTION_BODY, OptionFactory.NY8A053_COLLECTION_BODY }),
            };

            if (instruction.Register.HasValue && instruction.QuanenoInstructions.Count > 0)
            {
                foreach (var @class in errorClass)
                {
                    if (@class.Item1.Any(body => body == targetBodyTypes))
                    {
                        if (@class.Item2.Any(register => register == instruction.Register))
                        {
                            if (@class.Item3 != default(MaskRomId[][]))
                            {
                                // Example: AM8EB156X with register 8 and a target in none of the
                                // three collections skips this row, and no later row lists
                                // register 8, so no warning is added.
                                if (!@class.Item3.Any(bodys => bodys.Any(body => body == TargetBody)))
                                {
                                    continue;
                                }
                            }

                            if (!MessageFactory.OptimizationCodeSizeNotSupportRegisterAction(instruction, Config))
                            {
                                instruction.QuanenoInstructions[0].Comment.Add(
                                    MessageFactory.GetMaessage(ErrorCode.W0014, $"0x{instruction.Register:X2}")
                                );
                            }
                            // The first matching row ends the scan; the result stays true.
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        public Rule_Change_Alpha_F(IcBody body, ConvertConfig config) : base(body, config.TargetIcBody)
        {
            Config = config;
        }
    }

    /// <summary>
    /// Same flow again, with warning W0015.
    /// </summary>
    internal class Rule_Change_Alpha_S : Rule_Change_S
    {
        protected ConvertConfig Config { get; }

        public override bool Excuse(Instruction instruction)
        {
            if (!base.Excuse(instruction))
            {
                return false;
            }

            var targetBodyTypes = IcBodyTypes.UNKNOWN;

            Switch(
                Case<AM8EB157X>(body => targetBodyTypes = IcBodyTypes.AM8EB157X),
                Case<AM8EB156X>(body => targetBodyTypes = IcBodyTypes.AM8EB156X),
                Case<AM8EB153X>(body => targetBodyTypes = IcBodyTypes.AM8EB153X),
                Case<AM8EB151X>(body => targetBodyTypes = IcBodyTypes.AM8EB151X),
                Case<AM8EB150X>(body => targetBodyTypes = IcBodyTypes.AM8EB150X)
            )(Body);

            // Every row here restricts targets: registers 0 to 5 on AM8EB156X or AM8EB157X and
            // register 6 on any of the five bodies need a target in the NY8A050 collection, and
            // registers 9 to 14 apply only to AM8EB157X.
            var errorClass = new List<Tuple<IcBodyTypes[], int[], MaskRomId[][]>>
            {
                Tuple.Create(new[] { IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X }, new[] { 0, 1, 2, 3, 4, 5 }, new[] { OptionFactory.NY8A050_COLLECTION_BODY }),
                Tuple.Create(new[] { IcBodyTypes.AM8EB150X, IcBodyTypes.AM8EB151X, IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X }, new[] { 6 }, new[] { OptionFactory.NY8A050_COLLECTION_BODY }),
                Tuple.Create(new[] { IcBodyTypes.AM8EB157X }, new[] { 9, 10, 11, 12, 13, 14 }, new[] { OptionFactory.NY8A050_COLLECTION_BODY, OptionFactory.NY8A051_COLLECTION_BODY, OptionFactory.NY8A053_COLLECTION_BODY }),
            };

            if (instruction.Register.HasValue && instruction.QuanenoInstructions.Count > 0)
            {
                foreach (var @class in errorClass)
                {
                    if (@class.Item1.Any(body => body == targetBodyTypes))
                    {
                        if (@class.Item2.Any(register => register == instruction.Register))
                        {
                            if (@class.Item3 != default(MaskRomId[][]))
                            {
                                if (!@class.Item3.Any(bodys => bodys.Any(body => body == TargetBody)))
                                {
                                    continue;
                                }
                            }

                            if (!MessageFactory.OptimizationCodeSizeNotSupportRegisterAction(instruction, Config))
                            {
                                instruction.QuanenoInstructions[0].Comment.Add(
                                    MessageFactory.GetMaessage(ErrorCode.W0015, $"0x{instruction.Register:X2}")
                                );
                            }
                            return true;
                        }
                    }
                }
            }

            // Reached when no row matched or the preconditions failed; still true because the base
            // conversion succeeded.
            return true;
        }

        public Rule_Change_Alpha_S(IcBody body, ConvertConfig config) : base(body, config.TargetIcBody)
        {
            Config = config;
        }
    }
}
