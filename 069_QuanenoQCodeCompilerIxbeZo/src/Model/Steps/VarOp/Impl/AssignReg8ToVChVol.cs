/*
 * Compiles an assignment of a register into a channel volume special register named v_chN_vol,
 * with N from 0 to 3. Supports picks the form, CreateInstance captures both operands, and
 * CollectInformation extracts the channel number into ch and records config ids. Codegen reads ch,
 * so it must run after CollectInformation. Validate checks the source type and whether any config
 * of the default composite id is set, and IsForbiddenIn bars the step from certain path types.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8ToVChVol : IOperandCommand, IUsageRestrictedStep
    {
        public Operand Lhs { get; set; }
        public Operand Rhs { get; set; }

        /// <summary>
        /// The source only has to be a non-constant single variable here. Its register width is
        /// enforced later in Validate, so a 4-bit register is accepted at this point and reported
        /// there.
        /// </summary>
        public bool Supports(IExpression target)
        {
            if (target is AssignExpression == false) { return false; }

            var lhsSv = (target as AssignExpression).Lhs;
            var rhsSv = (target as AssignExpression).Rhs;
            if (lhsSv is SingleVariableExpression == false || rhsSv is SingleVariableExpression == false)
            {
                return false;
            }
            var lhs = (lhsSv as SingleVariableExpression).Op;
            var rhs = (rhsSv as SingleVariableExpression).Op;
            return lhs.Type == SymbolType.SpecialRegister
                && regex.IsMatch(lhs.RegisterValue)
                && rhs.Type != SymbolType.Constant;
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignReg8ToVChVol()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op,
            };
        }

        /// <summary>
        /// Holds the channel digit taken from the target name; it stays -1 until CollectInformation
        /// runs.
        /// </summary>
        private int ch = -1;
        public void CollectInformation(IServiceProvider provider)
        {
            var match = regex.Match(Lhs.RegisterValue);
            // The regex allows exactly one digit from 0 to 3, so the conversion succeeds for any
            // name Supports accepted.
            this.ch = Convert.ToInt16(match.Groups["CH"].Value);
            var pcs = provider.GetService<IProgramConfigService>();
            // Sets a per-channel config id offset by the channel number; for example, channel 2
            // gives id 193.
            pcs.Set((ConfigId)(191 + this.ch));
            foreach (var configId in (new[] { Lhs, Rhs }).SelectMany(op => TempRegisterHelper.GetConfigId(op)))
            {
                pcs.Set(configId);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Only 8-bit registers are valid sources; anything else is reported at the source
            // operand's location.
            if (Rhs.Type != SymbolType.RegisterBit8)
            {
                ec.Add(Rhs.Location, QCodeErrorId.PAR_ExpectInputRegisterType);
            }

            var pcs = provider.GetService<IProgramConfigService>();
            if (pcs.IsAnySet(default(CompositeConfigId)) == false)
            {
                ec.Add(Lhs.Location, QCodeErrorId.LGC_UsingCommandWithoutSetup, "PlayV");
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            // Emits the channel volume command with three arguments: the channel number, 0, and
            // the source register name with l appended, so a source named X becomes Xl.
            return new NyasmCommand("M_QCI_SphChVol", CodegenHelper.AsExpression((ch)),
                CodegenHelper.AsExpression(0),
                new NyasmIdentifierExpression(Rhs.RegisterValue + "l")
                );
        }

        /// <summary>
        /// The pattern is not anchored and ignores case, so any text containing v_ch0_vol through
        /// v_ch3_vol matches; the CH group holds the digit.
        /// </summary>
        static Regex regex = new Regex("v_ch(?<CH>[0-3])_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Returns true only for a QCodePath whose parsed type is supported on the current body and
        /// is one of AInt, BInt, CInt, DInt, AOff, COff or DOff. Other path classes and types
        /// unsupported on the body are not forbidden.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (path is QCodePath == false) { return false; }

            var pathType = PathTypeUtil.ParsePathType(path.Name);

            var optionService = provider.GetService<IOptionService>();
            if (!PathTypeUtil.Supports(pathType, optionService.Body.Id))
            {
                return false;
            }

            return pathType == PathType.AInt ||
                pathType == PathType.BInt ||
                pathType == PathType.CInt ||
                pathType == PathType.DInt ||
                pathType == PathType.AOff ||
                pathType == PathType.COff ||
                pathType == PathType.DOff;
        }
    }
}
