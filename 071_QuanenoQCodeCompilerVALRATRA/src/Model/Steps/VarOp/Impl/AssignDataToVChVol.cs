/*
 * Compiles an assignment of a numeric literal to a reserved word of the form v_chN_vol, where N is
 * 0 to 7, into an M_QCI_SphChVol command. CollectInformation takes the channel digit from the name
 * and stores it in the ch field, which Codegen reads later. So CollectInformation must run before
 * Codegen. Validate requires a PlayV-related config id and limits the value to one byte.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// D_VCHVOL
    /// </summary>
    internal class AssignDataToVChVol : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Channel digit parsed from the left-hand name. It stays -1 until CollectInformation runs,
        /// and Codegen would emit -1 if called before then.
        /// </summary>
        private int ch = -1;
        /// <summary>
        /// Shared matcher for the channel names. The pattern is unanchored and ignores case, so any
        /// name that contains v_ch0_vol through v_ch7_vol matches, and group CH captures the single
        /// digit.
        /// </summary>
        private static Regex regex = new Regex(@"v_ch(?<CH>[0-7])_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public Operand Lhs { get; set; }

        public Operand Rhs { get; set; }

        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
            {
                return false;
            }

            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            if (lhs == null || rhs == null)
            {
                return false;
            }

            return lhs.Op.Type == SymbolType.ReservedWord
                   && regex.IsMatch(lhs.Op.RegisterValue)
                   && rhs.Op.Type == SymbolType.NUMBER;
        }

        /// <summary>
        /// Call this only for targets that Supports accepted; otherwise the casts give null and the
        /// dereference fails.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignDataToVChVol()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            // Supports has already checked that the name matches, so CH holds exactly one digit.
            // For V_CH5_VOL, ch becomes 5.
            var m = regex.Match(this.Lhs.RegisterValue);
            this.ch = Convert.ToInt16(m.Groups["CH"].Value);
            // PlayV 事前解析では情報を収集しない
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            // Reports an error at the left operand, with PlayV as the message argument, when no
            // PlayV composite config id has been set.
            if (!config.IsAnySet(CompositeConfigId.PLAYV))
            {
                ec.Add(Lhs.Location, QCodeErrorId.PROGRAM_COMMAND_USED_REQUIRE, new[] { "PlayV" });
            }

            // Accepts only a number literal from 0 to 255 inclusive.
            ParameterRules.Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, 255), this.Rhs)
                          .PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // The arguments are the channel, the unused-page marker and the value masked to its
            // low eight bits. A validated value passes unchanged, while 300 would become 44.
            return new NyasmCommand("M_QCI_SphChVol",
                                    this.ch.AsExpression(),
                                    FirmwareApi.RamPageNoUsed,
                                    (this.Rhs.NumberValue & 0xFF).AsExpression());
        }

        /// <summary>
        /// The rule matches the other volume steps. Only a QCodePath whose parsed type the body
        /// supports, and whose type is M, M2, M3, M4, Se or SOperator, makes the step forbidden.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
            {
                return false;
            }

            var opts = provider.GetService<IOptionService>();
            var t = PathTypeUtil.ParsePathType(path.Name);
            if (PathTypeUtil.Supports(t, opts.Body.Id) == false)
            {
                return false;
            }

            return t == PathType.M
                   || t == PathType.M2
                   || t == PathType.M3
                   || t == PathType.M4
                   || t == PathType.Se
                   || t == PathType.SOperator;
        }
    }
}
