/*
 * Handles an assignment of the special "spivol" label to a register, implementing both the
 * operand-command and usage-restriction contracts directly. Supports recognises the pattern and
 * CreateInstance copies its operands into a new instance. CollectInformation records the
 * configuration the program then needs, and Validate reports an error when neither MODE_KR nor
 * MODE_US is set. Codegen emits a single M_QCI_RdSPIVol read into the register, and IsForbiddenIn
 * blocks the step in a fixed set of path types.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignSpiVolToReg : IOperandCommand, IUsageRestrictedStep
    {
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
        /// Both sides must be single-variable expressions; the as-casts yield null otherwise, and
        /// that is caught below.
        /// </summary>
        public bool Supports(IExpression target)
        {
            if (!(target is AssignExpression))
                return false;

            var lhs = ((AssignExpression)target).Lhs as SingleVariableExpression;
            var rhs = ((AssignExpression)target).Rhs as SingleVariableExpression;
            

            if (lhs == null || rhs == null)
                return false;

            // The label must equal "spivol" ignoring case, since String.Compare is called with
            // ignoreCase true. For example, "SpiVol" matches but "spivol1" does not. The label
            // text is read from RegisterValue even though the operand type is NyasmLabel.
            return (lhs.Op.Type == SymbolType.REGISTER && rhs.Op.Type == SymbolType.NyasmLabel && String.Compare("spivol", rhs.Op.RegisterValue, true) == 0);
        }

        /// <summary>
        /// Casts without checking, so it relies on Supports having returned true for the same
        /// expression; otherwise lhs or rhs would be null and dereferencing Op would throw.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            var lhs = ((AssignExpression)target).Lhs as SingleVariableExpression;
            var rhs = ((AssignExpression)target).Rhs as SingleVariableExpression;

            return new AssignSpiVolToReg {
                Lhs = lhs.Op,
                Rhs = rhs.Op
            };
        }

        /// <summary>
        /// SPI_VOL is set on every use, and the config ids that TempRegisterHelper derives from the
        /// target operand are added as well.
        /// </summary>
        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            config.Set(ConfigId.SPI_VOL);
            
            foreach (var cfg in TempRegisterHelper.GetConfigId(Lhs))
                config.Set(cfg);
        }

        /// <summary>
        /// Reports SPIVOLNEEDDEP at the label's location when neither mode option is set. Setting
        /// either option alone is enough.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();

            if (!opt.IsOptionSet(OptionId.MODE_KR) && !opt.IsOptionSet(OptionId.MODE_US)) {
                //Spivol requires
                //Comment:Button with spivol defined must depend MODE_KR/US
                ec.Add(Rhs.Location, QCodeErrorId.SPIVOLNEEDDEP);
            }
        }



        /// <summary>
        /// Only the target register's page is looked up; the label needs no argument because the
        /// macro reads a single fixed source.
        /// </summary>
        public INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var reg = provider.GetService<IRegisterService>();

            var regInfo = reg.GetRegisterByName(Lhs.RegisterValue);

            return new NyasmCommand("M_QCI_RdSPIVol", CodegenHelper.AsExpression(regInfo.Page),
                CodegenHelper.AsExpression(Lhs.RegisterValue));
        }

        /// <summary>
        /// Returns false, meaning allowed, for paths that are not QCodePath and for path types the
        /// current body id does not support. Only supported QCodePath paths of the six listed types
        /// are forbidden.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
                return false;

            var opt = provider.GetService<IOptionService>();
            var pt = PathTypeUtil.ParsePathType(path.Name);

            if (!PathTypeUtil.Supports(pt, opt.Body.Id))
                return false;

            // Forbidden in the AfterMBtn up, click, long, double-click and hold paths and in Scrn.
            return pt == PathType.AfterMBtnUp ||
                pt == PathType.AfterMBtnClick ||
                pt == PathType.AfterMBtnLong ||
                pt == PathType.AfterMBtnDblClick ||
                pt == PathType.AfterMBtnHold ||
                pt == PathType.Scrn;
        }
    }
}
