/*
 * Compiles an assignment of a numeric literal to the reserved word spivol into one M_QCI_SPIVol
 * command. Supports recognises the assignment shape, and CreateInstance builds a new step that
 * holds both operands. CollectInformation records SPI_VOL in the program config, and Validate
 * checks the SPI options and the value range. Codegen emits the command with the literal as its
 * value. IsForbiddenIn bars the step from a fixed set of path types.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// SpiVol004
    /// </summary>
    internal class AssignDataToSpiVol : IOperandCommand, IUsageRestrictedStep
    {
        public Operand Lhs { get; set; }

        public Operand Rhs { get; set; }

        /// <summary>
        /// Accepts only an AssignExpression whose two sides are single variables. The left side
        /// must be a reserved word equal to spivol ignoring case, so SPIVOL or SpiVol also match,
        /// and the right side must be a number literal.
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
                   && rhs.Op.Type == SymbolType.NUMBER;
        }

        /// <summary>
        /// Call this only with a target that Supports accepted. For any other target the as-casts
        /// yield null, and reading lhs.Op or rhs.Op then fails. The operands are stored as they are
        /// and are checked later in Validate.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression target)
        {
            SingleVariableExpression lhs = (target as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (target as AssignExpression).Rhs as SingleVariableExpression;
            return new AssignDataToSpiVol()
            {
                Lhs = lhs.Op,
                Rhs = rhs.Op,
            };
        }

        /// <summary>
        /// Marks SPI volume as used in the shared program config, where later passes can query it.
        /// </summary>
        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            config.Set(ConfigId.SPI_VOL);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOperandService>();
            var opts = provider.GetService<IOptionService>();

            // error if OP_ NOUSE_SPI or OP_ NOUSE_SPI_DSREND is "not" set
            if (opts.IsOptionSet(OptionId.NOUSE_SPI) == false
                && opts.IsOptionSet(OptionId.NOUSE_SPI_DSREND) == false)
            {
                ec.Add(this.Lhs.Location, QCodeErrorId.SPIVOL_SHOULD_BE_DISABLED);
            }

            // Allows only a number literal from 0 to 4 inclusive. For example, 5 or -1 adds an
            // error to ec, while 0 and 4 pass.
            ParameterRules.Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, 4), this.Rhs)
                          .PopulateTo(ec);
        }

        /// <summary>
        /// No register is involved, so the page argument is FirmwareApi.RamPageNoUsed and the
        /// literal itself is the value argument.
        /// </summary>
        public INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_SPIVol",
                                    FirmwareApi.RamPageNoUsed,
                                    this.Rhs.NumberValue.AsExpression());
        }

        /// <summary>
        /// Returns true only when the path is a QCodePath, its name parses to a type that
        /// PathTypeUtil accepts for the current body id, and that type is M, M2, M3, M4, Se or
        /// SOperator. Any other path gives false, which leaves the step allowed there.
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
