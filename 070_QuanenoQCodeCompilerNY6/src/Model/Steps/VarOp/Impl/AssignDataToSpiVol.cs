/*
 * Compiles an assignment of a numeral to the spivol register into an assembly command that sets
 * the SPI volume. CollectInformation marks the SPI_VOL config. Validate checks that the body and
 * the SPI option allow the command and that the value fits in range. Codegen emits the value with
 * the firmware's unused RAM page marker. IsForbiddenIn keeps the step out of certain path types on
 * bodies that support those paths.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignDataToSpiVol : IOperandCommand, IUsageRestrictedStep
    {
        public Operand Lhs { get; set; }
        public Operand Rhs { get; set; }

        #region IOperandCommand Members

        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
                return false;

            // The as casts yield null for any other expression kind, which the null check below
            // turns into false.
            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            if (lhs == null || rhs == null)
                return false;

            // The name comparison ignores case, so "SPIVOL" and "SpiVol" both match.
            return (lhs.Op.Type == SymbolType.HardwareRegister &&
                string.Compare("spivol", lhs.Op.RegisterValue, true) == 0 &&
                rhs.Op.Type == SymbolType.Numeral);
        }

        /// <summary>
        /// Expects an expression that Supports accepted; otherwise lhs or rhs is null and reading
        /// Op throws.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            var lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            var rhs = (target as AssignExpression).Rhs as SingleVariableExpression;

            var rt = new AssignDataToSpiVol() { Lhs = lhs.Op, Rhs = rhs.Op };

            return rt;
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var option = provider.GetService<IProgramConfigService>();
            // Set unconditionally, because the target is always the same register.
            option.Set(ConfigId.SPI_VOL);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOperandService opsvc = provider.GetService<IOperandService>();

            var opinf = provider.GetService<IOptionService>();

            //current version support only if body supports
            if (!opinf.Body.Supports(HardwareFunction.Midiconv))
                ec.Add(Lhs.Location, QCodeErrorId.NotSupportedByConverter);
            else if (!opinf.IsOptionSet(OptionId.SPI))
                ec.Add(Lhs.Location, QCodeErrorId.SpiBitmaskRequiredForSpi);
            else if (!OptionSwitch.On.Equals(opinf.GetValue(OptionId.SPI)))
                ec.Add(Lhs.Location, QCodeErrorId.SpimoduleOptionErrorForSpiRelated, OptionId.SPI.QcText());

            // The range check runs whatever the chain found, so a value of 20 is reported
            // alongside an option error.
            ParameterRules.Apply(
                ParameterRules.Range(
                ParameterRules.OfType(SymbolType.Numeral),
                0, 15),
                Rhs)
                .PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();

            return new NyasmCommand("M_QCI_SPIVol", FirmwareApi.RamPageNoUsed,CodegenHelper.AsExpression(Rhs.NumberValue));
        }

        #endregion

        #region IUsageRestrictedStep Members

        /// <summary>
        /// Returns false for paths that are not QCodePath and for path types the body does not
        /// support. Otherwise it returns true only for the eight types listed; for example, an Sph
        /// path on a body that supports Sph forbids the step.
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
