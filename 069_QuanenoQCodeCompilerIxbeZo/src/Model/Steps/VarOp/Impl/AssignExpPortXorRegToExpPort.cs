/*
 * Compiles an assignment whose target is an expander port and whose value is the XOR of a register
 * and an expander port into one firmware macro call. Supports accepts the expression shape.
 * CreateInstance puts the operands in a fixed order. CollectInformation records the configuration
 * each operand needs. Codegen resolves both ports to expander and port ids through
 * IIoExpanderService and emits the call with a 4-bit variable width.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignExpPortXorRegToExpPort : IOperandCommand
    {
        /// <summary>
        /// Destination of the assignment; Supports requires it to be a Port operand whose PortValue
        /// is an expander port.
        /// </summary>
        public Operand Target;

        /// <summary>
        /// After CreateInstance this holds the non-register side of the XOR, the expander port that
        /// is read as the source.
        /// </summary>
        public Operand Lhs;

        /// <summary>
        /// After CreateInstance this holds the register side of the XOR, emitted as the last macro
        /// argument through RegisterValue.
        /// </summary>
        public Operand Rhs;

        /// <summary>
        /// The first pair of parameters addresses the target port and the second pair the source
        /// port, so the two ports may differ. The return values of TryGetCodegenParam are ignored,
        /// which leaves targetExpId, targetPortId, sourceExpId and sourcePortId as whatever the service writes to them.
        /// </summary>
        public INyasmCode Codegen(IServiceProvider provider)
        {
            var ioExpanderService = provider.GetService<IIoExpanderService>();
            int targetExpId, targetPortId, sourceExpId, sourcePortId;
            ioExpanderService.TryGetCodegenParam(Target.PortValue, out targetExpId, out targetPortId);
            ioExpanderService.TryGetCodegenParam(Lhs.PortValue, out sourceExpId, out sourcePortId);
            // Argument order is width, target expander id, target port id, source expander id,
            // source port id, then the register number.
            return new NyasmCommand("M_QCI_EXPyXorVar", FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(targetExpId),
                CodegenHelper.AsExpression(targetPortId),
                CodegenHelper.AsExpression(sourceExpId),
                CodegenHelper.AsExpression(sourcePortId),
                CodegenHelper.AsExpression(Rhs.RegisterValue));
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            // GetConfigId returns a sequence per operand, and SelectMany flattens all three. Every
            // id, duplicates included, is passed to the config service.
            foreach(var configId in new Operand[] { Target, Lhs, Rhs }.SelectMany(o =>
            {
                return o.GetConfigId();
            }))
            {
                configService.Set(configId);
            }
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            // Expects an expression that Supports accepted; the as-casts are dereferenced without
            // null checks, so other input throws NullReferenceException.
            var orgExpr = target as AssignExpression;
            var binaryExpr = orgExpr.Rhs as IBinaryOperationExpression;
            var ret = new AssignExpPortXorRegToExpPort { Target = (orgExpr.Lhs as SingleVariableExpression).Op };
            // Normalizes operand order so that R1 ^ P and P ^ R1 both give Lhs = P and Rhs = R1,
            // which is the layout Codegen reads.
            if (binaryExpr.Lhs.Type == SymbolType.Reg)
            {
                ret.Lhs = binaryExpr.Rhs;
                ret.Rhs = binaryExpr.Lhs;
            }
            else
            {
                ret.Lhs = binaryExpr.Lhs;
                ret.Rhs = binaryExpr.Rhs;
            }
            return ret;
        }

        public bool Supports(IExpression target)
        {
            var orgExpr = target as AssignExpression;
            if (orgExpr == null)
            {
                return false;
            }
            var lhsExpr = orgExpr.Lhs as SingleVariableExpression;
            if (lhsExpr == null)
            {
                return false;
            }
            var rhsExpr = orgExpr.Rhs as IBinaryOperationExpression;
            if (rhsExpr == null)
            {
                return false;
            }
            if (!(lhsExpr.Op.Type == SymbolType.Port && lhsExpr.Op.PortValue.IsExpanderPort()))
            {
                return false;
            }
            // The register may stand on either side; the other side is tested with IsExpanderPort
            // on the Operand itself rather than on its PortValue.
            if(rhsExpr.Lhs.Type == SymbolType.Reg && rhsExpr.Rhs.IsExpanderPort())
            {
                return true;
            }
            if(rhsExpr.Rhs.Type == SymbolType.Reg && rhsExpr.Lhs.IsExpanderPort())
            {
                return true;
            }
            return false;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
