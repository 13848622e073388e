/*
 * Compiles an assignment of a numeral to one of the per-channel volume registers v_ch0_vol through
 * v_ch7_vol into an assembly command. The channel digit is taken from the register name in
 * CollectInformation and stored in ch, which Codegen reads, so CollectInformation must run first.
 * Validate requires a PlayV config to be set and the value to lie between 0 and 255. IsForbiddenIn
 * bars the step from the listed path types.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignDataToVChVol : IOperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// CH captures exactly one digit from 0 to 7, so "V_CH5_VOL" yields 5 and a channel such as
        /// 8 does not match.
        /// </summary>
        static Regex regex = new Regex(@"v_ch(?<CH>[0-7])_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        
        public Operand Lhs { get; set; }

        public Operand Rhs { get; set; }
        /// <summary>
        /// Stays -1 until CollectInformation parses the channel number.
        /// </summary>
        int ch = -1;

        #region IOperandCommand Members

        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
                return false;

            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            if (lhs == null || rhs == null)
                return false;

            return (lhs.Op.Type == SymbolType.HardwareRegister && regex.IsMatch(lhs.Op.RegisterValue)
                && rhs.Op.Type == SymbolType.Numeral);
        }

        /// <summary>
        /// Expects an expression that Supports accepted; otherwise the null operands make reading
        /// Op throw.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            var rt = new AssignDataToVChVol() { Lhs = lhs.Op, Rhs = rhs.Op };

            return rt;
        }

        /// <summary>
        /// Relies on the regex matching, which Supports guarantees for any instance built from an
        /// accepted expression.
        /// </summary>
        public void CollectInformation(IServiceProvider provider)
        {
            var reg = regex.Match(Lhs.RegisterValue);
            ch = Convert.ToInt16(reg.Groups["CH"].Value);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var optionService = provider.GetService<IProgramConfigService>();
            // Reports an error when no config in the PLAYV group has been set by any step.
            if (!optionService.IsAnySet(CompositeConfigId.PLAYV))
                ec.Add(Lhs.Location, QCodeErrorId.CommandForbiddenByOption, "PlayV");

            // The volume must be a numeral from 0 to 255.
            ParameterRules.Apply(
                ParameterRules.Range(
                ParameterRules.OfType(SymbolType.Numeral),
                0, 255),
                Rhs)
                .PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // The channel goes out unchanged, so channel 0 stays 0. Masking with 255 keeps the low
            // eight bits: 300 would become 44, though Validate already reports values above 255.
            return new NyasmCommand("M_QCI_SphChVol", CodegenHelper.AsExpression(ch), FirmwareApi.RamPageNoUsed, CodegenHelper.AsExpression(Rhs.NumberValue & 255));
        }

        #endregion

        #region IUsageRestrictedStep Members

        /// <summary>
        /// Returns false for non-QCodePath paths and for path types the body does not support.
        /// Otherwise it forbids only the eight listed types.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
                return false;
            var optionService = provider.GetService<IOptionService>();
            var type = PathTypeUtil.ParsePathType(path.Name);
            if (!PathTypeUtil.Supports(type, optionService.Body.Id))
                return false;

            //All path types which animation engine can do ..
            bool isForbidden =
                type == PathType.AsReq ||
                type == PathType.Req ||
                type == PathType.Rpc ||
                type == PathType.Rpa ||
                type == PathType.Sph ||
                type == PathType.Spt ||
                type == PathType.Pc ||
                type == PathType.Pa;

            return isForbidden;
        }

        #endregion
    }
}
