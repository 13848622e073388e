/*
 * Base classes for operand commands that match an assignment or unary expression by the symbol
 * types of its operands and then emit firmware code. A prototype of a concrete subclass is asked
 * Supports(expr). When that returns true, CreateInstance builds a new object of the same concrete
 * type through Activator, which needs a public parameterless constructor, and fills its operands
 * from the expression. CollectInformation sets the config ids that TempRegisterHelper reports for
 * each operand, and Validate adds nothing by default. The commutative variant accepts its two
 * sources in either order and reorders them so that SourceOp1 has RequiredSourceOp1Type.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp
{
    /// <summary>
    /// Matches target = source1 op source2, with fixed operand types in a fixed order.
    /// </summary>
    internal abstract class AbstractBinaryOperandAssignCommand : IOperandCommand
    {
        public abstract SymbolType RequiredTargetType { get; }

        public abstract SymbolType RequiredSourceOp1Type { get; }

        public abstract SymbolType RequiredSourceOp2Type { get; }

        public abstract INyasmCode Codegen(IServiceProvider provider);

        #region Operand properties

        public Operand TargetOp { get; set; }

        public Operand SourceOp1 { get; set; }

        public Operand SourceOp2 { get; set; }

        #endregion Operand properties

        /// <summary>
        /// Config ids for all three operands are combined into one sequence and each is set.
        /// </summary>
        public virtual void CollectInformation(IServiceProvider provider)
        {
            var programConfigs = provider.GetService<IProgramConfigService>();
            var operands = new[] { TargetOp, SourceOp1, SourceOp2 };
            var ids = operands.SelectMany(o => TempRegisterHelper.GetConfigId(o));
            foreach (var id in ids)
            {
                programConfigs.Set(id);
            }
        }

        /// <summary>
        /// Adds no errors by default; subclasses override this to report into ec.
        /// </summary>
        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        /// <summary>
        /// The checks run in order. The target must be a single variable, the right side must be a
        /// binary operation, and each operand must have its required type. A port or pin on an
        /// expander rejects the match.
        /// </summary>
        public virtual bool Supports(IExpression expr)
        {
            var assignExpr = expr as AssignExpression;
            if (assignExpr == null) return false;

            var lhs = assignExpr.Lhs as SingleVariableExpression;
            if (lhs == null) return false;
            if (lhs.Op.Type != RequiredTargetType) return false;
            if (lhs.Op.Type == SymbolType.Port && lhs.Op.PortValue.IsExpanderPort()) return false;
            if (lhs.Op.Type == SymbolType.Pin && lhs.Op.PinValue.IsExpanderPin()) return false;
            var rhs = assignExpr.Rhs as IBinaryOperationExpression;
            if (rhs == null) return false;
            if (rhs.Lhs.Type != RequiredSourceOp1Type) return false;
            if (rhs.Lhs.Type == SymbolType.Port && rhs.Lhs.PortValue.IsExpanderPort()) return false;
            if (rhs.Lhs.Type == SymbolType.Pin && rhs.Lhs.PinValue.IsExpanderPin()) return false;
            if (rhs.Rhs.Type != RequiredSourceOp2Type) return false;
            if (rhs.Rhs.Type == SymbolType.Port && rhs.Rhs.PortValue.IsExpanderPort()) return false;
            if (rhs.Rhs.Type == SymbolType.Pin && rhs.Rhs.PinValue.IsExpanderPin()) return false;

            return true;
        }

        /// <summary>
        /// Call only after Supports has returned true for ex. The casts use as and then read
        /// members, so any other expression shape throws. The instance is created from the runtime
        /// type, so each prototype yields a new object of its own subclass.
        /// </summary>
        public virtual IOperandCommand CreateInstance(IExpression ex)
        {
            var instance = (AbstractBinaryOperandAssignCommand)
                Activator.CreateInstance(this.GetType());
            instance.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            instance.SourceOp1 = ((ex as AssignExpression).Rhs as IBinaryOperationExpression).Lhs;
            instance.SourceOp2 = ((ex as AssignExpression).Rhs as IBinaryOperationExpression).Rhs;
            return instance;
        }
    }

    internal abstract class AbstractCommutativeBinaryOperandAssignCommand : AbstractBinaryOperandAssignCommand
    {
        public abstract override SymbolType RequiredSourceOp1Type { get; }

        public abstract override SymbolType RequiredSourceOp2Type { get; }

        public abstract override SymbolType RequiredTargetType { get; }

        public abstract override INyasmCode Codegen(IServiceProvider provider);

        /// <summary>
        /// The source types are accepted in either order. For Port plus Data, both port + 5 and 5 +
        /// port match, and the expander checks then run on both operands whatever their order.
        /// </summary>
        public override bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression)) return false;

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;
            if (!(lhs is SingleVariableExpression)) return false;
            var varLhs = (lhs as SingleVariableExpression).Op;

            if (varLhs.Type != RequiredTargetType) return false;
            if (varLhs.Type == SymbolType.Port && varLhs.PortValue.IsExpanderPort()) return false;
            if (varLhs.Type == SymbolType.Pin && varLhs.PinValue.IsExpanderPin()) return false;

            var rs = rhs as IBinaryOperationExpression;
            if (rs == null) return false;

            if (rs.Lhs.Type != RequiredSourceOp1Type || rs.Rhs.Type != RequiredSourceOp2Type)
            {
                if (rs.Lhs.Type != RequiredSourceOp2Type || rs.Rhs.Type != RequiredSourceOp1Type) return false;
            }
            if (rs.Lhs.Type == SymbolType.Port && rs.Lhs.PortValue.IsExpanderPort()) return false;
            if (rs.Lhs.Type == SymbolType.Pin && rs.Lhs.PinValue.IsExpanderPin()) return false;
            if (rs.Rhs.Type == SymbolType.Port && rs.Rhs.PortValue.IsExpanderPort()) return false;
            if (rs.Rhs.Type == SymbolType.Pin && rs.Rhs.PinValue.IsExpanderPin()) return false;

            return true;
        }

        public override IOperandCommand CreateInstance(IExpression ex)
        {
            var instance = (AbstractBinaryOperandAssignCommand)
                Activator.CreateInstance(this.GetType());
            instance.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            var s = (ex as AssignExpression).Rhs as IBinaryOperationExpression;
            // The operands are put back in required order, so for 5 + port SourceOp1 becomes the
            // port and SourceOp2 the data. When both required types are equal, the expression's
            // own order is kept.
            if (s.Lhs.Type == RequiredSourceOp1Type && s.Rhs.Type == RequiredSourceOp2Type)
            {
                instance.SourceOp1 = s.Lhs; instance.SourceOp2 = s.Rhs;
            }
            else
            {
                instance.SourceOp1 = s.Rhs; instance.SourceOp2 = s.Lhs;
            }
            return instance;
        }
    }

    /// <summary>
    /// Matches a unary operation expression by its operand's type alone and carries just that one
    /// operand.
    /// </summary>
    internal abstract class AbstractUnaryOperationCommand : IOperandCommand
    {
        public abstract SymbolType RequiredTargetType { get; }

        public abstract INyasmCode Codegen(IServiceProvider provider);

        #region Operand properties

        public Operand TargetOp { get; set; }

        #endregion Operand properties

        public virtual IOperandCommand CreateInstance(IExpression target)
        {
            var instance = (AbstractUnaryOperationCommand)
                Activator.CreateInstance(this.GetType());
            instance.TargetOp = (target as IUnaryOperationExpression).Op;
            return instance;
        }

        /// <summary>
        /// Sets only the target operand's config ids.
        /// </summary>
        public virtual void CollectInformation(IServiceProvider provider)
        {
            var programConfigs = provider.GetService<IProgramConfigService>();
            var ids = TempRegisterHelper.GetConfigId(TargetOp);
            foreach (var id in ids)
            {
                programConfigs.Set(id);
            }
        }

        public virtual bool Supports(IExpression ex)
        {
            if (!(ex is IUnaryOperationExpression)) return false;
            if ((ex as IUnaryOperationExpression).Op.Type != RequiredTargetType) return false;
            return true;
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
