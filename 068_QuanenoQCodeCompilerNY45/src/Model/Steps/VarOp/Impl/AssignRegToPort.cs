/*
 * Compiles the assignment of a 4-bit register to a port, choosing among three commands by the
 * register's name. Names starting with x and ending with h use Px_XiH, names starting with x and
 * ending with l use Px_XiL, and all others use Px_Ri. Each form looks the register up for its page
 * and emits the target port, the page and the register name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     A command which assigns a 4-bit register to a port
    /// </summary>
    internal class AssignRegToPort : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Port;

        protected override SymbolType RequiredSourceOpType => SymbolType.Register;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // The h test runs first, so a name that starts with x and ends with h never reaches
            // the l branch. The checks compare against lowercase x, h and l.
            if (SourceOp.RegisterValue.StartsWith("x") && SourceOp.RegisterValue.EndsWith("h"))
            {
                var sourceRegisterH = registerService.GetRegisterByName(SourceOp.RegisterValue);

                return new NyasmCommand(
                    "Px_XiH",
                    CodegenHelper.AsExpression(TargetOp.PortValue),
                    CodegenHelper.AsPageExpression(sourceRegisterH.Page),
                    CodegenHelper.AsExpression(SourceOp.RegisterValue));
            }

            if (SourceOp.RegisterValue.StartsWith("x") && SourceOp.RegisterValue.EndsWith("l"))
            {
                var sourceRegisterL = registerService.GetRegisterByName(SourceOp.RegisterValue);

                return new NyasmCommand(
                    "Px_XiL",
                    CodegenHelper.AsExpression(TargetOp.PortValue),
                    CodegenHelper.AsPageExpression(sourceRegisterL.Page),
                    CodegenHelper.AsExpression(SourceOp.RegisterValue));
            }

            // Any name that did not match either x branch lands here, including an x-name ending
            // in something other than h or l. For example, a name ending in uppercase H is emitted
            // as Px_Ri.
            var sourceRegister = registerService.GetRegisterByName(SourceOp.RegisterValue);

            return new NyasmCommand(
                "Px_Ri",
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsPageExpression(sourceRegister.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue));
        }
    }
}
