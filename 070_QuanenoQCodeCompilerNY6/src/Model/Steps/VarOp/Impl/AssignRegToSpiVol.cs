/*
 * Compiles an assignment of a plain variable into the spivol register into an M_QCI_SPIVol macro
 * call. Supports accepts only a single-variable left side that is the REG spivol, in any case, and
 * a single-variable right side of type VAR. CreateInstance copies both operands into a new step.
 * CollectInformation marks SPI_VOL and the operands' temp-register config ids as used, Validate
 * requires SPI hardware and the ENABLE_SPIOUT option, and IsForbiddenIn rejects the step inside
 * certain playback-control paths.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using System.Linq;
using Quaneno.Core;



namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    class AssignRegToSpiVol : IOperandCommand, IUsageRestrictedStep {
        public Operand Lhs { get; set; }
        public Operand Rhs { get; set; }

        public bool Supports(IExpression target) {
            if (!(target is AssignExpression)) return false;

            var ge = (target as AssignExpression).Lhs as SingleVariableExpression;
            var sve = (target as AssignExpression).Rhs as SingleVariableExpression;

            // A missing side, or a side of another expression type, becomes null through the as
            // casts, and the expression is rejected.
            if (ge == null || sve == null) return false;

            return ge.Op.Type == SymbolType.REG &&
                   string.Compare("spivol", ge.Op.RegisterValue, true) == 0 &&
                   sve.Op.Type == SymbolType.VAR;

        }

        public IOperandCommand CreateInstance(IExpression target) {
            var ge = (target as AssignExpression).Lhs as SingleVariableExpression;
            var sve = (target as AssignExpression).Rhs as SingleVariableExpression;

            return new AssignRegToSpiVol {
                Lhs = ge.Op,
                Rhs = sve.Op
            };
        }

        public void CollectInformation(IServiceProvider provider) {
            var progr = provider.GetService<IProgramConfigService>();

            // Set unconditionally, so every step of this kind records SPI volume use in the
            // program config.
            progr.Set(ConfigId.SPI_VOL);


            foreach (var cfgId in (new Operand[] { Lhs, Rhs }).SelectMany(o => TempRegisterHelper.GetConfigId(o))) {
                progr.Set(cfgId);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider) {
            var opService = provider.GetService<IOperandService>();

            var optService = provider.GetService<IOptionService>();
            // At most one error is added, because the option is checked only when the active body
            // supports SPI at all.
            if (!optService.Body.Supports(HardwareFunction.SPI)) {
                ec.Add(Lhs.Location, QCodeErrorId.SPI_UNSUPPORTED_BY_OPTACTIVE, new object[0]);
            }
            else {
                if (!OptionSwitch.ON.Equals(optService.GetValue(OptionId.ENABLE_SPIOUT))) {
                    ec.Add(Lhs.Location, QCodeErrorId.CFGREQ_MISSING_OPTION, OptionId.ENABLE_SPIOUT.QcText());
                }
            }
        }

        public INyasmCode Codegen(IServiceProvider provider) {
            var optService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();

            // The register of the right-hand variable supplies the page passed as the first macro
            // argument, ahead of that variable's name.
            Register r = regService.GetRegisterByName(Rhs.RegisterValue);

            return new NyasmCommand("M_QCI_SPIVol", new INyasmExpression[] {
            CodegenHelper.AsExpression(r.Page),
            new NyasmIdentifierExpression(Rhs.RegisterValue),
            });

        }

        /// <summary>
        /// Returns true when the step may not appear in the given path. Paths that are not NY6
        /// QCodePath objects are never forbidden here, and neither are path types the active body
        /// id does not support.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider) {
            if (!(path is Quaneno.QCode.Compiler.NY6.Model.Paths.QCodePath)) return false;

            var optSrv = provider.GetService<IOptionService>();
            var pt = PathTypeUtil.ParsePathType(path.Name);

            if (!PathTypeUtil.Supports(pt, optSrv.Body.Id))
                return false;


            // The eight listed path types forbid the step; every other supported path type allows
            // it.
            switch (pt) {
                case PathType.RemotePlaying:
                case PathType.RetriggerWaitForEnd:
                case PathType.RetriggerWaitForNextPageItem:
                case PathType.RetriggerWaitForNextPageItemOrEnd:
                case PathType.RewindCurrent:
                case PathType.RewindPrevious:
                case PathType.ForwardCurrent:
                case PathType.ForwardNext:
                    return true;
            }

            return false;
        }
    }
}
