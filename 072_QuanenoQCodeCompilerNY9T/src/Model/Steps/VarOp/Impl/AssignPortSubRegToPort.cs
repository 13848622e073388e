/*
 * Emits Px_Py_SUB_Ri for a port minus a register stored into a port.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;


namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignPortSubRegToPort : AbstractBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get { return NY9TSymbolType.PORT; } }
        public override NY9TSymbolType RequiredSourceOp2Type { get { return NY9TSymbolType.REGISTER; } }
        public override NY9TSymbolType RequiredTargetType { get { return NY9TSymbolType.PORT; } }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _options = provider.GetService<IOptionService>();
            var _registers = provider.GetService<IRegisterService>();

            // Here the register is the second source, so its page is looked up and placed just
            // before its name, after the two port arguments. The arguments run target port, source
            // port, register page, register name.
            var r = _registers.GetRegisterByName(SourceOp2.RegisterValue);

            return new NyasmCommand("Px_Py_SUB_Ri",
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsPageExpression(r.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                );
        }
    }
}
