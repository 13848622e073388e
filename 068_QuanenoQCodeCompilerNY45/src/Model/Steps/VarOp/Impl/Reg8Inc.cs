/*
 * Generates an Xi_Inc command for a single 8-bit target held in the base class's TargetOp. The
 * target's high and low registers are each looked up, and each is emitted as a page and a name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{

    internal class Reg8Inc : AbstractUnaryOperationCommand
{
    
    /// <summary>
    /// The target must have type Assinment8Bit, not Integer8 as in the other 8-bit commands.
    /// </summary>
    public override SymbolType RequiredTargetType { get; } = SymbolType.Assinment8Bit;

    public override INyasmCode Codegen(IServiceProvider provider)
    {

        IRegisterService ir = provider.GetService<IRegisterService>();
        IOptionService   ir1 = provider.GetService<IOptionService>();

        // Lookups use a lowercase h or l suffix and supply only the pages; the emitted names below
        // use an uppercase H or L.
        Register rrh = ir.GetRegisterByName(TargetOp.RegisterValue + "h");
        Register rrl = ir.GetRegisterByName(TargetOp.RegisterValue + "l");


        return new NyasmCommand("Xi_Inc",
                                new INyasmExpression[] {CodegenHelper.AsPageExpression(rrh.Page),
                                                        CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                                                        CodegenHelper.AsPageExpression(rrl.Page),
                                                        CodegenHelper.AsExpression(TargetOp.RegisterValue + "L")
                                                       }
        );

    }
}
}
