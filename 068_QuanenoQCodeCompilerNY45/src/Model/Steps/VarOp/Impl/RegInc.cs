/*
 * Generates an Ri_Inc command for a single Integer32 target held in the base class's TargetOp. It
 * emits that register's page and name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class RegInc : AbstractUnaryOperationCommand
    {

        public override SymbolType RequiredTargetType { get; } = SymbolType.Integer32;

        public override INyasmCode Codegen(IServiceProvider provider)
        {

            IRegisterService ir = provider.GetService<IRegisterService>();
            IOptionService ir1 = provider.GetService<IOptionService>();

            // The register is looked up by its full name, with no half suffix, and only its Page
            // is used in the command.
            Register rrh = ir.GetRegisterByName(TargetOp.RegisterValue);


            return new NyasmCommand("Ri_Inc",
                                    new INyasmExpression[] {CodegenHelper.AsPageExpression(rrh.Page),
                                                            CodegenHelper.AsExpression(TargetOp.RegisterValue), 
                                                           }
            );

        }

    }
}
