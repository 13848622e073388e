/*
 * Turns an assignment whose left side is a reserved word into a compiled step when the right side
 * is a number; a floating-point right side yields no step. The integer case switches on the
 * reserved word's id. Most ids become a StepVarAssign into a fixed SYSVAR-typed operand, while
 * tempodata, soundchip_output, notevibrato and maxsinglenotetime each build their own step type.
 * Both methods override ReservedAssignNumberBase, so the base class decides when they run and how
 * their results are used.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using System;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.AssignStepCreators
{ 
    /// <summary>
    /// Holds no state of its own; all of its behaviour is in the two overrides below, each a plain
    /// mapping from tokens to a newly built step.
    /// </summary>
    internal class ReservedAssignNumber 
        : ReservedAssignNumberBase
    {
        /// <summary>
        /// Returns null for every floating-point right side, whatever reserved word is on the left,
        /// so float values never reach the switch in AssignNumber.
        /// </summary>
        protected override IQCodeStep AssignFloating(ReservedWordToken lhs, FloatNumberToken rhs)
        {
            return null; 
        }

        /// <summary>
        /// Maps one reserved word id to one step; ids not listed in the switch fall through to the
        /// final null. Each call builds new Operand and step objects, so two statements never share
        /// a result.
        /// </summary>
        protected override IQCodeStep AssignNumber(ReservedWordToken lhs, NumberToken rhs)
        {
            // The token value is read once as an int and reused by every case; the same number
            // ends up in whichever operand or step the matched case builds.
            int value = rhs.Value;

            // Most cases give the step the span from the reserved word to the number via
            // lhs.Location.Merge(rhs.Location). The location attached to each operand differs from
            // case to case, so follow the pattern of the case being edited.
            switch (lhs.Id)
            {
                // Unlike the other cases, the step takes only the reserved word's location, and
                // the value is passed straight to the constructor rather than wrapped in an
                // Operand.
                case ReservedWordId.tempodata:
                    return new StepSystemFunctionTempoData(lhs.Location, value);

                // transpose writes into the system variable named vol; for example, transpose = 3
                // gives a StepVarAssign with target vol and source 3, and the source is located at
                // the number.
                case ReservedWordId.transpose:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                         new Operand("vol") { Type = SymbolType.SYSVAR }, new Operand(value) { Location = rhs.Location });

                // A new StepIrTxOps gets the merged span and then the number as its operand. The
                // value of the chained Add call is what gets returned, so Add has to hand back the
                // step.
                case ReservedWordId.soundchip_output:
                    return new StepIrTxOps() { Location = lhs.Location.Merge(rhs.Location) }.Add(new Operand(value) { Location = rhs.Location });

                // pitch through pitchf each write to their own system variable (pam, pbm, pcm,
                // pdm, pem, pfm). In these six cases neither operand is given a location; only the
                // step has one.
                case ReservedWordId.pitch:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("pam") { Type = SymbolType.SYSVAR }, new Operand(value));

                case ReservedWordId.pitchb:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                          new Operand("pbm") { Type = SymbolType.SYSVAR }, new Operand(value));

                case ReservedWordId.pitchc:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                                   new Operand("pcm") { Type = SymbolType.SYSVAR }, new Operand(value));

                case ReservedWordId.pitchd:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                                new Operand("pdm") { Type = SymbolType.SYSVAR }, new Operand(value));

                case ReservedWordId.pitche:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                            new Operand("pem") { Type = SymbolType.SYSVAR }, new Operand(value));

                case ReservedWordId.pitchf:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("pfm") { Type = SymbolType.SYSVAR }, new Operand(value));

                // ch1_volume through ch16_volume map one to one onto m_ch1_vol through m_ch16_vol.
                // For example, ch12_volume = 40 assigns 40 to m_ch12_vol, with the target located
                // at the reserved word and the source at the number.
                case ReservedWordId.ch1_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch1_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch2_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch2_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch3_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch3_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch4_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch4_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch5_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch5_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch6_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch6_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch7_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch7_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch8_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch8_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch9_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch9_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch10_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch10_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch11_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch11_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch12_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch12_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch13_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch13_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch14_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch14_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch15_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch15_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.ch16_volume:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("m_ch16_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                // assign_ch0_vol through assign_ch7_vol follow the same shape but target v_ch0_vol
                // through v_ch7_vol, so numbering in this family starts at 0 while the ch*_volume
                // family starts at 1.
                case ReservedWordId.assign_ch0_vol:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch0_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.assign_ch1_vol:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch1_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.assign_ch2_vol:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch2_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.assign_ch3_vol:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch3_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.assign_ch4_vol:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch4_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.assign_ch5_vol:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch5_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.assign_ch6_vol:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch6_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                case ReservedWordId.assign_ch7_vol:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("v_ch7_vol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });

                // No location is set on either the step or its operand here; only the value is
                // carried.
                case ReservedWordId.notevibrato:
                    return new StepNoteVibrato() { Operand = new Operand(value) };

                // spivol targets a system variable with the same name as the reserved word.
                case ReservedWordId.spivol:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location),
                        new Operand("spivol") { Type = SymbolType.SYSVAR, Location = lhs.Location },
                        new Operand(value) { Location = rhs.Location });


                // The operand is given the reserved word's location, not the number's, and the
                // step itself gets no location.
                case ReservedWordId.maxsinglenotetime:
                    return new VarAssignMaxSingleNote() { Op = new Operand(value) { Location = lhs.Location } };
                        
            }

            // Reached for any reserved word id missing from the switch, giving the same null
            // result as a floating-point right side.
            return null;
        }
    }
}
