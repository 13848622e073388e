/*
 * Compiles reading a per-channel volume register, v_ch0_vol to v_ch7_vol, into a VARW variable and
 * emits M_QCI_RdSphChVol with the channel, a register page and the variable name. Supports checks
 * only the shape and the types. CollectInformation later extracts the channel number and stores it
 * in ch for Codegen, so it must run before Codegen. Validate requires that a PLAYV config id is
 * set and otherwise reports a missing PlayV step. IsForbiddenIn blocks the step in eight path
 * types.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Text.RegularExpressions;
using Quaneno.Core;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    class AssignVChVolToReg8 : IOperandCommand, IUsageRestrictedStep {
        public Operand Lhs { get; set; }
        public Operand Rhs { get; set; }

        /// <summary>
        /// Holds -1 until CollectInformation parses the channel digit from the register name.
        /// </summary>
        int ch = -1;
        /// <summary>
        /// Not anchored, so the pattern can match anywhere in the name. The CH group captures a
        /// single digit from 0 to 7.
        /// </summary>
        static Regex regex = new Regex(@"v_ch(?<CH>[0-7])_vol", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public bool Supports(IExpression target) {

            if (!(target is AssignExpression)) return false;

            var expr = target as AssignExpression;
            if (!(expr.Lhs is SingleVariableExpression) || !(expr.Rhs is SingleVariableExpression)) return false;

            Operand l = (expr.Lhs as SingleVariableExpression).Op;
            Operand r = (expr.Rhs as SingleVariableExpression).Op;



            // The target must be of type VARW, not VAR, and the source a REG whose name contains
            // the channel pattern.
            return l.Type == SymbolType.VARW &&
                   r.Type == SymbolType.REG &&
                   regex.IsMatch(r.RegisterValue);

        }

        public IOperandCommand CreateInstance(IExpression target) {
            var ge = (target as AssignExpression).Lhs as SingleVariableExpression;
            var sve = (target as AssignExpression).Rhs as SingleVariableExpression;

            return new AssignVChVolToReg8 {
                Lhs = ge.Op,
                Rhs = sve.Op
            };
        }

        public void CollectInformation(IServiceProvider provider) {
            var m = regex.Match(this.Rhs.RegisterValue);

            // Example: V_CH3_VOL matches with CH = 3, so ch becomes 3. The match is not checked
            // again here, because Supports already accepted the same name.
            this.ch = Convert.ToInt16(m.Groups["CH"].Value);
            var cfgService = provider.GetService<IProgramConfigService>();

            foreach (var cfgId in (new Operand[] { Lhs, Rhs }).SelectMany(o => TempRegisterHelper.GetConfigId(o))) {
                cfgService.Set(cfgId);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider) {
            var cfgService = provider.GetService<IProgramConfigService>();

            // Passes only if any id in CompositeConfigId.PLAYV is already set in the program
            // config when this runs. The error names PlayV as the missing step.
            if (!cfgService.IsAnySet(CompositeConfigId.PLAYV)) {
                ec.Add(Rhs.Location, QCodeErrorId.CFGREQ_MISSING_STEP, "PlayV");
            }
        }

        public INyasmCode Codegen(IServiceProvider provider) {
            var optService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();


            // The page is looked up for the variable name with l appended. For a variable x, the
            // lookup is for xl, while the macro still receives the plain name x.
            Register r = regService.GetRegisterByName(Lhs.RegisterValue + "l");

            return new NyasmCommand("M_QCI_RdSphChVol", new INyasmExpression[] {
            CodegenHelper.AsExpression(ch),
            CodegenHelper.AsExpression(r.Page),
            new NyasmIdentifierExpression(Lhs.RegisterValue),
            });
        }

        /// <summary>
        /// Same path rule as the other volume steps: only supported NY6 QCodePath types in the list
        /// below forbid this read.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider) {

            if (!(path is Quaneno.QCode.Compiler.NY6.Model.Paths.QCodePath)) return false;

            var pt = PathTypeUtil.ParsePathType(path.Name);
            var optSrv = provider.GetService<IOptionService>();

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
