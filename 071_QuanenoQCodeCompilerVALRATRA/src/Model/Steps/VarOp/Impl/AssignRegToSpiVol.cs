/*
 * Compiles an assignment from a register to the reserved word spivol into M_QCI_SPIVol, passing
 * the register's page and name. Supports recognises the shape, and CreateInstance copies both
 * operands into a new step. CollectInformation records SPI_VOL and the config ids that the
 * register needs. Validate rejects the step unless one of the two SPI-disabling options is set.
 * IsForbiddenIn bars the step from a fixed set of path types.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// SpiVol005
    /// </summary>
    internal class AssignRegToSpiVol : IOperandCommand, IUsageRestrictedStep
    {
        public Operand Lhs { get; set; }

        public Operand Rhs { get; set; }

        /// <summary>
        /// Accepts an assignment of two single variables where the left is spivol, compared
        /// ignoring case, and the right is typed Register. A literal on the right is handled by
        /// AssignDataToSpiVol instead.
        /// </summary>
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
                   && string.Compare("spivol", lhs.Op.RegisterValue, true) == 0
                   && rhs.Op.Type == SymbolType.Register;
        }

        /// <summary>
        /// Call this only for targets that Supports accepted, because the results of the casts are
        /// used without a null check.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignRegToSpiVol()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op,
            };
        }

        /// <summary>
        /// Marks SPI volume as used, then adds each config id that TempRegisterHelper reports for
        /// the source register.
        /// </summary>
        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            config.Set(ConfigId.SPI_VOL);

            foreach (var conf in TempRegisterHelper.GetConfigId(this.Rhs))
            {
                config.Set(conf);
            }
        }

        /// <summary>
        /// Has no range check, unlike the literal form, because the value comes from a register at
        /// run time.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opts = provider.GetService<IOptionService>();

            // error , if OP_ NOUSE_SPI or OP_ NOUSE_SPI_DSREND is "not" set.
            if (opts.IsOptionSet(OptionId.NOUSE_SPI) == false
                && opts.IsOptionSet(OptionId.NOUSE_SPI_DSREND) == false)
            {
                ec.Add(this.Lhs.Location, QCodeErrorId.SPIVOL_SHOULD_BE_DISABLED);
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();

            var rs = provider.GetService<IRegisterService>();
            // Looks up the register by name to get its page. Unlike the literal form, the page is
            // real here rather than RamPageNoUsed.
            Register regObj = rs.GetRegisterByName(this.Rhs.RegisterValue);
            return new NyasmCommand("M_QCI_SPIVol", regObj.Page.AsExpression(), this.Rhs.RegisterValue.AsExpression());
        }

        /// <summary>
        /// Returns true only for a QCodePath whose parsed type the body supports and whose type is
        /// M, M2, M3, M4, Se or SOperator. Other paths return false.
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
