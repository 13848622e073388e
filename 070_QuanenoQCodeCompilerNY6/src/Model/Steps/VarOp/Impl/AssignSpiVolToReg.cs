/*
 * Compiles reading the spivol register into a plain variable and emits an M_QCI_RdSPIVol macro
 * with the target variable's register page and name. It mirrors AssignRegToSpiVol with the sides
 * swapped: the left side must be a VAR and the right side the REG spivol, in any case.
 * CollectInformation marks SPI_VOL and the temp-register config ids. Validate reports SPI problems
 * at the register's location and then validates the target operand, and IsForbiddenIn blocks the
 * step in the same eight path types.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.Core;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    class AssignSpiVolToReg : IOperandCommand, IUsageRestrictedStep {
        public Operand Lhs { get; set; }
        public Operand Rhs { get; set; }

        public bool Supports(IExpression target) {
            if (!(target is AssignExpression)) return false;

            var ge = (target as AssignExpression).Lhs as SingleVariableExpression;
            var sve = (target as AssignExpression).Rhs as SingleVariableExpression;



            if (ge == null || sve == null) return false;

            // Example: x = SPIVOL matches when x is a VAR, because the name comparison ignores
            // case.
            return ge.Op.Type == SymbolType.VAR &&
                sve.Op.Type == SymbolType.REG &&
                    string.Compare("spivol", sve.Op.RegisterValue, true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression target) {
            var ge = (target as AssignExpression).Lhs as SingleVariableExpression;
            var sve = (target as AssignExpression).Rhs as SingleVariableExpression;

            return new AssignSpiVolToReg {
                Lhs = ge.Op,
                Rhs = sve.Op
            };
        }

        public void CollectInformation(IServiceProvider provider) {
            var progr = provider.GetService<IProgramConfigService>();

            // Marks SPI volume use unconditionally for each step of this kind, before any
            // validation.
            progr.Set(ConfigId.SPI_VOL);

            foreach (var cfgId in (new Operand[] { Lhs, Rhs }).SelectMany(o => TempRegisterHelper.GetConfigId(o))) {
                progr.Set(cfgId);
            }

        }

        public void Validate(IErrorCollect ec, IServiceProvider provider) {
            var opService = provider.GetService<IOperandService>();


            var optService = provider.GetService<IOptionService>();
            // The SPI errors point at the spivol operand. ENABLE_SPIOUT is checked only when the
            // body supports SPI, so at most one of these two errors is added.
            if (!optService.Body.Supports(HardwareFunction.SPI)) {
                ec.Add(Rhs.Location, QCodeErrorId.SPI_UNSUPPORTED_BY_OPTACTIVE, new object[0]);
            }
            else {
                if (!OptionSwitch.ON.Equals(optService.GetValue(OptionId.ENABLE_SPIOUT))) {
                    ec.Add(Rhs.Location, QCodeErrorId.CFGREQ_MISSING_OPTION, OptionId.ENABLE_SPIOUT.QcText());
                }
            }

            // Runs after the SPI checks whatever their outcome, so the target variable is still
            // passed to the operand service.
            opService.ValidateOperand(Lhs);
        }
        public INyasmCode Codegen(IServiceProvider provider) {
            var optService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();

            // Unlike the write direction, both the page and the name here come from the left-hand
            // variable.
            Register r = regService.GetRegisterByName(Lhs.RegisterValue);

            return new NyasmCommand("M_QCI_RdSPIVol", new INyasmExpression[] {
            CodegenHelper.AsExpression(r.Page),
            new NyasmIdentifierExpression(Lhs.RegisterValue),
            });

        }

        /// <summary>
        /// Same rule as the other steps: only NY6 QCodePath instances whose path type the active
        /// body supports can be forbidden, and then only the eight listed types.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider) {
            if (!(path is Quaneno.QCode.Compiler.NY6.Model.Paths.QCodePath)) return false;

            var optSrv = provider.GetService<IOptionService>();
            var pt = PathTypeUtil.ParsePathType(path.Name);

            if (!PathTypeUtil.Supports(pt, optSrv.Body.Id))
                return false;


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
