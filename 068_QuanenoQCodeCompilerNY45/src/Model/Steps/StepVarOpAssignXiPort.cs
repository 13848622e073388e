/*
 * Emits one Xi_Px_Py Nyasm command for a step whose target is an XRAM variable and whose two
 * sources are ports. Unlike the other variable steps, it asks no implementation service. validate
 * only checks operand types. codegen builds the argument list from the target's high and low
 * registers and from the chip family.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Service;
namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepVarOpAssignXiPort : AbstractStepVarOp
    {
        public StepVarOpAssignXiPort(ITextLocation loc, Operand op0, Operand op1, Operand op2)
            : base(loc)
        {
            Operands.Add(op0);
            Operands.Add(op1);
            Operands.Add(op2);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            // Each failed check adds its own GenInvalidResultType, so a wrong target and a wrong
            // port give two errors.
            if (Operands[0].Type != SymbolType.XRAM)
            {
                ec.Add(Location, QCodeErrorId.GenInvalidResultType);
            }
            if (Operands[1].Type != SymbolType.Port ||
               Operands[2].Type != SymbolType.Port)
            {
                ec.Add(Location, QCodeErrorId.GenInvalidResultType);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService regService = provider.GetService<IRegisterService>();
            IOptionService optionService = provider.GetService<IOptionService>();

            // The registers are looked up with lowercase suffixes, while the emitted expressions
            // use uppercase ones: a RegisterValue of "v" looks up "vh" and "vl" but emits "vH" and
            // "vL".
            Register high = regService.GetRegisterByName(Operands[0].RegisterValue + "h");
            Register low = regService.GetRegisterByName(Operands[0].RegisterValue + "l");
           
            // NY6X gets six arguments: high page and name, low page and name, then the two port
            // values.
            if (optionService.ChipFamily == Quaneno.Core.ChipFamily.NY6X)
            {
                return new NyasmCommand("Xi_Px_Py",
                   high.Page.AsPageExpression(),
                   (Operands[0].RegisterValue + "H").AsExpression(),
                   low.Page.AsPageExpression(),
                   (Operands[0].RegisterValue + "L").AsExpression(),
                   (Operands[1].PortValue).AsExpression(),
                   (Operands[2].PortValue).AsExpression());
            }
            else // 其他系列
            {
                // Other families get a seventh argument: NoPrecharge when the step is inside an
                // interrupt, otherwise WithPrecharge.
                return new NyasmCommand("Xi_Px_Py",
                   high.Page.AsPageExpression(),
                   (Operands[0].RegisterValue + "H").AsExpression(),
                   low.Page.AsPageExpression(),
                   (Operands[0].RegisterValue + "L").AsExpression(),
                   (Operands[1].PortValue).AsExpression(),
                   (Operands[2].PortValue).AsExpression(),
                   InInterrupt? FirmwareApi.NoPrecharge:FirmwareApi.WithPrecharge );
            }
        }
    }
}
