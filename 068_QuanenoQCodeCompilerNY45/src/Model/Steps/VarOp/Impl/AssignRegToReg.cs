/*
 * Copies one register into another by emitting Ri_Rj, with each register's page followed by its
 * name.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignRegToReg : AbstractSingleOperandAssignCommand
    {
        /// <summary>
        /// Both sides use the plain Assignment type, not the 8-bit or bit forms that the sibling
        /// commands name.
        /// </summary>
        protected override SymbolType RequiredTargetOpType => SymbolType.Assignment;

        protected override SymbolType RequiredSourceOpType => SymbolType.Assignment;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            // Target and source are looked up by their plain names, since neither is split into
            // halves.
            var targetR = register.GetRegisterByName(TargetOp.RegisterValue);
            var sourceR = register.GetRegisterByName(SourceOp.RegisterValue);

            // The target comes before the source in the operand list.
            return new NyasmCommand("Ri_Rj", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(targetR.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(sourceR.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue)
            });
        }
    }
}
