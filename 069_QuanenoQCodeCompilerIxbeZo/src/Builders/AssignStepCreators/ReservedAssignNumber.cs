/*
 * Turns an assignment whose left side is a reserved word and whose right side is a numeric literal
 * into a compiled step. The two overrides split the work by literal kind: AssignFloating takes a
 * FloatNumberToken and AssignNumber takes a NumberToken. Each switches on lhs.Id and returns null
 * for any word it has no case for. In AssignNumber most words become a StepVarAssign that writes
 * the literal into a named Control symbol, while tempo data, IR tx ops, max single note and image
 * interval get their own step types. Source locations are carried through so that a step can span
 * both tokens and each operand points at its own token.
 */
using System;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    /// <summary>
    /// Holds no state, so each call builds a fresh step from only the two tokens it is given.
    /// </summary>
    internal class ReservedAssignNumber : Compiler.Builders.ReservedAssignNumberBase
    {
        /// <summary>
        /// Only IMAGE_INTERVAL accepts a fractional literal here; every other reserved word falls
        /// through to null.
        /// </summary>
        protected override IQCodeStep AssignFloating(ReservedWordToken lhs, FloatNumberToken rhs)
        {
            switch (lhs.Id)
            {
                case ReservedWordId.IMAGE_INTERVAL:
                    // ValueNumber is narrowed to float for Interval, so a literal such as 0.1 is
                    // kept only at single precision.
                    return new StepSystemFunctionInt
                    {
                        Interval = (float)rhs.ValueNumber,
                    };
            }
            return null;
        }

        /// <summary>
        /// Maps a reserved word assigned from a NumberToken to a step; rhs.Value is read once and
        /// shared by every case below.
        /// </summary>
        protected override IQCodeStep AssignNumber(ReservedWordToken lhs, NumberToken rhs)
        {
            var value = rhs.Value;
            switch (lhs.Id)
            {
                // Tempo data is given only the reserved word's location, not the merged span, and
                // takes the raw value directly.
                case ReservedWordId.TEMPO_INTERVAL: return new StepSystemFunctionTempoData(lhs.Location, value);
                
                // Pattern used by most cases below: the step spans from the reserved word through
                // the literal via Merge, the target operand is a Control symbol named by a fixed
                // string at the word's location, and the source operand is the literal at the
                // number's location. For example, VOLUME assigned 12 yields a StepVarAssign that
                // writes 12 into the Control symbol vol.
                case ReservedWordId.VOLUME:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location=rhs.Location });

                // The result of the Add call, not the bare StepIrTxOps, is what gets returned, so
                // the step leaves here already carrying the literal as its operand.
                case ReservedWordId.GRAPH_TR_OPS:
                    return new StepIrTxOps
                    {
                        Location = lhs.Location.Merge(rhs.Location),
                    }
                        .Add(new Operand(value) { Location = rhs.Location });

                // The six words MOD_PAM through MOD_PFM differ only in the Control symbol name,
                // pam through pfm; adding another such word needs its own case with a matching
                // name.
                case ReservedWordId.MOD_PAM: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("pam") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_PBM: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("pbm") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_PCM: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("pcm") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_PDM: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("pdm") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_PEM: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("pem") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_PFM: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("pfm") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                // The eight MOD_EXP words follow an exp<n>_p<m>m naming; for instance MOD_EXP2P1M
                // with value 3 writes 3 into exp2_p1m.
                case ReservedWordId.MOD_EXP0P0M: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                         new Operand("exp0_p0m") { Type = SymbolType.Control, Location = lhs.Location },
                         new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_EXP0P1M: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("exp0_p1m") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_EXP1P0M: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("exp1_p0m") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_EXP1P1M: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("exp1_p1m") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_EXP2P0M: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("exp2_p0m") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_EXP2P1M: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("exp2_p1m") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_EXP3P0M: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("exp3_p0m") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.MOD_EXP3P1M: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("exp3_p1m") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                // Only Op is set, using the literal's location; the reserved word itself
                // contributes no operand to this step.
                case ReservedWordId.MAX_SN:
                    return new VarAssignMaxSingleNote
                    {
                        Op = new Operand(value) { Location = rhs.Location }
                    };

                // Track channel volumes have cases for channels 1 to 6 and 10, each writing to
                // m_ch<n>_vol; no other track channel word is handled here.
                case ReservedWordId.TRACK_CH1VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch1_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.TRACK_CH2VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch2_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.TRACK_CH3VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch3_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.TRACK_CH4VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch4_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.TRACK_CH5VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch5_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.TRACK_CH6VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch6_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.TRACK_CH10VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch10_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                // VRC7 channel volumes are numbered 0 to 5 and write to v_ch<n>_vol, unlike the
                // track channels above, which start at 1.
                case ReservedWordId.VRC7_CH0VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch0_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.VRC7_CH1VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch1_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.VRC7_CH2VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch2_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.VRC7_CH3VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch3_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.VRC7_CH4VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch4_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
                case ReservedWordId.VRC7_CH5VOL: return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch5_vol") { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                // Integer path for the same word handled in AssignFloating: the value is assigned
                // to Interval directly, without a cast.
                case ReservedWordId.IMAGE_INTERVAL:
                    return new StepSystemFunctionInt(){ Interval = value };

                // The target name comes from lhs.OriginalText, so the Control symbol is named
                // exactly as the word was written in the source rather than by a fixed string.
                case ReservedWordId.TRANSPOSE_DATA:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand(lhs.OriginalText) { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                // These four words share the OriginalText naming used for TRANSPOSE_DATA, so each
                // still writes to its own symbol through one shared case body.
                case ReservedWordId.X_TRANSPOSE_DATA:
                case ReservedWordId.Y_TRANSPOSE_DATA:
                case ReservedWordId.Z_TRANSPOSE_DATA:
                case ReservedWordId.COMMON_X_TRANSPOSE_DATA:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand(lhs.OriginalText) { Type = SymbolType.Control, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });
            }

            // Any reserved word without a case yields null instead of throwing.
            return null;
        }
    }
}
