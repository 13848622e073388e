/*
 * Handles an assignment of a "v_chN_vol" label to a REGISTER8 register, where N is a channel digit
 * from 0 to 7. Supports and CreateInstance follow the same pattern as the spivol command.
 * CollectInformation extracts the channel number into the instance field ch, which Codegen later
 * emits, so it must run before Codegen. Validate requires a PLAYV configuration, and IsForbiddenIn
 * blocks the same six path types as the spivol command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignVChVolToReg8 : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Static and shared by all instances. The named group CH captures exactly one digit in
        /// 0–7. IsMatch and Match are unanchored, so the pattern may appear anywhere inside the
        /// label name.
        /// </summary>
        private static Regex regex = new Regex(@"v_ch(?<CH>[0-7])_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);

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

        /// <summary>
        /// Requires an assignment with single-variable expressions on both sides, a REGISTER8
        /// target, and a NyasmLabel source whose text in RegisterValue matches the regex.
        /// </summary>
        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
                return false;

            var expA = (target as AssignExpression);
            if (!(expA.Lhs is SingleVariableExpression) || !(expA.Rhs is SingleVariableExpression))
                return false;

            var lhs = (expA.Lhs as SingleVariableExpression).Op;
            var rhs = (expA.Rhs as SingleVariableExpression).Op;

            return (lhs.Type == SymbolType.REGISTER8 && rhs.Type == SymbolType.NyasmLabel && regex.IsMatch(rhs.RegisterValue));
        }

        /// <summary>
        /// Performs unchecked casts and so relies on Supports having accepted the same expression
        /// first.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            var lhs = ((AssignExpression)target).Lhs as SingleVariableExpression;
            var rhs = ((AssignExpression)target).Rhs as SingleVariableExpression;

            return new AssignVChVolToReg8
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op
            };
        }

        /// <summary>
        /// Channel number parsed from the label. It stays -1 until CollectInformation runs, and
        /// Codegen would emit that -1 if the order were reversed.
        /// </summary>
        private int ch = -1;

        public void CollectInformation(IServiceProvider provider)
        {
            var match = regex.Match(Rhs.RegisterValue);
            // For example, a label "V_CH3_VOL" matches case-insensitively, CH is "3" and ch
            // becomes 3. Convert.ToInt16 gives a short that widens to int.
            this.ch = Convert.ToInt16(match.Groups["CH"].Value);

            // Unlike the spivol command, no extra config id is set for the label itself; only the
            // target's temp-register ids are recorded.
            var config = provider.GetService<IProgramConfig>();
            foreach (var cfg in TempRegisterHelper.GetConfigId(Lhs))
                config.Set(cfg);
        }

        /// <summary>
        /// Passes if any id in the PLAYV composite is set. Otherwise it reports NEED_MIN_FIRMWARE
        /// at the label's location with "PlayV" as the detail.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            if (!config.IsAnySet(CompositeConfigId.PLAYV)) {
                ec.Add(Rhs.Location, QCodeErrorId.NEED_MIN_FIRMWARE, "PlayV");
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var reg = provider.GetService<IRegisterService>();

            // The page comes from the "l"-suffixed lookup, while the name argument below is the
            // unsuffixed register name, wrapped directly as an identifier.
            var regInfo = reg.GetRegisterByName(Lhs.RegisterValue + "l");
            return new NyasmCommand("M_QCI_RdSphChVol",
                CodegenHelper.AsExpression(ch), // ch No.
                CodegenHelper.AsExpression(regInfo.Page), // Pointer
                new NyasmIdentifierExpression(Lhs.RegisterValue)
            );
        }

        /// <summary>
        /// Uses the same rule as the spivol command: non-QCodePath paths and path types unsupported
        /// for the current body id are allowed. The six AfterMBtn and Scrn types are forbidden.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
                return false;

            var pt = PathTypeUtil.ParsePathType(path.Name);
            var opt = provider.GetService<IOptionService>();

            if (!PathTypeUtil.Supports(pt, opt.Body.Id))
                return false;

            return pt == PathType.AfterMBtnUp ||
                pt == PathType.AfterMBtnClick ||
                pt == PathType.AfterMBtnLong ||
                pt == PathType.AfterMBtnDblClick ||
                pt == PathType.AfterMBtnHold ||
                pt == PathType.Scrn;
        }
    }
}
