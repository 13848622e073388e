/*
 * Handles assignments of a keyword value to a reserved word. Both sides must be single primitives.
 * The right keyword is turned into a register operand once, and the reserved word on the left
 * chooses what uses it. Most words produce a StepVarAssign to a Reg8 register named after the
 * word. irtxops, audio_output_mode and voice_max_max_single_note_time produce their own step types
 * instead.
 */
using System;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    class ReservedAssignIdentifier : IVarAssignStepCreator
    {
        public bool TryCreate(Syntax.Steps.VarAssignStep node, out IQCodeStep step)
        {
            step = null;
            // Expressions are filtered to primitives before counting, so a non-primitive
            // expression is not counted; exactly two primitive tokens must remain.
            var kids = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (kids.Count != 2)
                return false;

            var left = kids[0] as ReservedWordToken;
            if (left == null)
                return false;

            // Any right token that is not an IKeywordToken fails here and the method returns
            // false.
            var right = kids[1] as IKeywordToken;
            if (right == null)
                return false;


            var id = left.Id;
            
            // This runs before the switch, so it also runs for audio_output_mode, which reads the
            // keyword text instead, and for reserved words with no case.
            var output = StepCreatorUtil.CreateRegOperand(right);
               
            switch (id)
            {
                // The cases vol, pam to pfm and the exp words use a literal register name. The
                // channel volume, spivol and PWM cases take left.OriginalText. All of them are
                // typed Reg8, unlike the Reg16 bit operands that IxbeZoBuilderHelper builds for
                // the same names.
                case ReservedWordId.vol:// Volume
                    step = new StepVarAssign(node.Location, new Operand("vol") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.irtxops:// IR Remote OPS
                    // Add is called on the new StepIrTxOps and its return value becomes the step,
                    // so the keyword operand is attached to that step and not assigned to a
                    // register.
                    step = new StepIrTxOps { Location = node.Location }.Add(output);
                    break;

                case ReservedWordId.pam:
                    step = new StepVarAssign(node.Location, new Operand("pam") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.pbm:
                    step = new StepVarAssign(node.Location, new Operand("pbm") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.pcm:
                    step = new StepVarAssign(node.Location, new Operand("pcm") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.pdm:
                    step = new StepVarAssign(node.Location, new Operand("pdm") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.pem:
                    step = new StepVarAssign(node.Location, new Operand("pem") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.pfm:
                    step = new StepVarAssign(node.Location, new Operand("pfm") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.exp0_p0m:
                    step = new StepVarAssign(node.Location, new Operand("exp0_p0m") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.exp0_p1m:
                    step = new StepVarAssign(node.Location, new Operand("exp0_p1m") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.exp1_p0m:
                    step = new StepVarAssign(node.Location, new Operand("exp1_p0m") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.exp1_p1m:
                    step = new StepVarAssign(node.Location, new Operand("exp1_p1m") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.exp2_p0m:
                    step = new StepVarAssign(node.Location, new Operand("exp2_p0m") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.exp2_p1m:
                    step = new StepVarAssign(node.Location, new Operand("exp2_p1m") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.exp3_p0m:
                    step = new StepVarAssign(node.Location, new Operand("exp3_p0m") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.exp3_p1m:
                    step = new StepVarAssign(node.Location, new Operand("exp3_p1m") { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                // From here the target name is the token text, so v_ch3_vol = x gives a Reg8
                // operand spelled as it appears in source, with x's register operand as the
                // source.
                case ReservedWordId.v_ch0_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;
                
                case ReservedWordId.v_ch1_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;
                
                case ReservedWordId.v_ch2_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.v_ch3_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;
                
                case ReservedWordId.v_ch4_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.v_ch5_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.m_ch1_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.m_ch2_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.m_ch3_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.m_ch4_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.m_ch5_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.m_ch6_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.m_ch10_vol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;

                case ReservedWordId.spivol:
                    step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                    break;
                case ReservedWordId.audio_output_mode:
                    {
                        // The keyword's ToString is lowercased first, so keywords that differ only
                        // in letter case give ConvertToVoiceOutput the same input.
                        var s = right.ToString().ToLower();
                        // This case and the max single note case are the only ones here that set
                        // no Location from node or left.
                        step = new StepSystemFunctionAudioMode { AudioMode = StepCreatorUtil.ConvertToVoiceOutput(s) };
                        break;
                    }
                case ReservedWordId.voice_max_max_single_note_time:
                    {
                        // The keyword operand is stored as Op with no target register; the
                        // reserved word alone selects the step type.
                        step = new VarAssignMaxSingleNote { Op = output };
                        break;
                    }
                // ReservedAssignFrequency handles a frequency literal for these words; here a
                // keyword value is assigned to the same Reg8 name as its register operand.
                case ReservedWordId.ir_transmitter_control_pwm_freq_0:// Set PWM Generator 0 Frequency
                case ReservedWordId.ir_transmitter_control_pwm_freq_1:// Set PWM Generator 1 Frequency
                case ReservedWordId.ir_transmitter_control_pwm_freq_2:// Set PWM Generator 2 Frequency
                case ReservedWordId.ir_transmitter_control_pwm_freq_3:// Set PWM Generator 3 Frequency
                    {
                        step = new StepVarAssign(node.Location, new Operand(left.OriginalText) { Type = SymbolType.Reg8, Location = left.Location }, output);
                        break;
                    }
            }

            // Returns false when the reserved word hit no case and step is still null.
            // A caller can tell from the result alone.
            return step != null;

        }
    }
}
