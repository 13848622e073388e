/*
 * Compiles an assignment of a numeric literal to a v_ch<N>_freq temporary register into a
 * voice-playback frequency command. Supports recognises the pattern, and CreateInstance copies the
 * two operands into a fresh instance. CollectInformation extracts the channel number into ch,
 * which Validate and Codegen then read, so it has to run before them or ch stays 0. Validate
 * requires channel 0–3 and a value of 4000–44100, and Codegen passes the channel and the converted
 * rate to M_QCI_PlayVoiceFreq.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignDataToVChFreq : IOperandCommand
    {
        #region IOperandCommand メンバ

        /// <summary>
        /// Accepts only single-variable operands on both sides: a temporary register whose name
        /// matches the pattern on the left, and a number on the right.
        /// </summary>
        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
            {
                return false;
            }

            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            if (lhs == null || rhs == null)
            {
                return false;
            }

            return lhs.Op.Type == SymbolType.TEMP_REGISTER && regex.IsMatch(lhs.Op.RegisterValue) &&
                rhs.Op.Type == SymbolType.NUMBER;
        }

        /// <summary>
        /// Assumes Supports already returned true; the casts are not rechecked here.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            return new AssignDataToVChFreq()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op,
            };
        }
        /// <summary>
        /// Anchored only at the start, with unbounded digits, so a name such as v_ch7_freq passes
        /// Supports and is then rejected by the 0–3 channel check in Validate.
        /// </summary>
        private static Regex regex = new Regex("^v_ch(\\d+)_freq", RegexOptions.IgnoreCase);
        private int ch = 0;

        public void CollectInformation(System.IServiceProvider provider)
        {
            Match m = regex.Match(Lhs.RegisterValue);
            // For the name "v_ch2_freq", group 1 is "2", so ch becomes 2.
            ch = StringUtils.ParseInteger(m.Groups[1].Value, 1024);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (ch < 0 || ch > 3)
            {
                ec.Add(Lhs.Location, QCodeErrorId.MustBeInRange, "0 ~ 3");
            }

            // The bounds are inclusive, so 4000 and 44100 pass while 3999 and 44101 are reported;
            // for example, 8000 passes.
            int valueVal = Rhs.NumberValue;
            if (valueVal < 4000 || valueVal > 44100)
            {
                ec.Add(Rhs.Location, QCodeErrorId.ValueMustBeInRange, "4k", "44.1k");
            }
        }

        /// <summary>
        /// The first argument is the channel; the second is the literal converted by
        /// Utility.convertSampleRate rather than the raw frequency.
        /// </summary>
        public INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PlayVoiceFreq", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(ch),
                CodegenHelper.AsExpression(Utility.convertSampleRate(Rhs.NumberValue)),
            });
        }

        public Operand Lhs
        {
            get;
            set;
        }

        public Operand Rhs
        {
            get;
            set;
        }
        #endregion
    }
}
