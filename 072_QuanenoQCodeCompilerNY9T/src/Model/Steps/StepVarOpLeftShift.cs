/*
 * Compiles result = op1 << op2 into NY9T assembly through the commands returned by
 * IVariableLeftShiftImplementService. It marks LEFT_SHIFT as used in the program config.
 * collectInformation must precede validate and codegen, because it alone assigns impls. When the
 * step is inside an interrupt, it also sets SHIFT8_INTERRUPT if any operand is an 8-bit register,
 * or SHIFT4_INTERRUPT otherwise.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY9T.Services;

internal class StepVarOpLeftShift : AbstractStepVarOp
{
    /// <summary>
    /// Commands matched to the operands. The field stays null until collectInformation runs.
    /// </summary>
    private IEnumerable<IOperandCommand> impls;

    public StepVarOpLeftShift(ITextLocation loc, NY9TOperand result, NY9TOperand op1, NY9TOperand op2)
        : base(loc)
    {
        Operands.Add(result);
        Operands.Add(op1);
        Operands.Add(op2);
    }

    public override INyasmCode codegen(IServiceProvider provider)
    {
        var nyasmCode = new NyasmCodeCollection()
            .AddCode(impls.Select(o => o.Codegen(provider)));
        // With a single entry, the code is left unwrapped. Otherwise an "a=b<<c" comment and
        // begin/end group markers surround it.
        if (nyasmCode.CodeCount > 1)
        {
            nyasmCode.InsertCode(0, new NyasmComment(string.Format("{0}={1}<<{2}", Operands[0], Operands[1], Operands[2])))
                .InsertCode(1, NyasmBeginGroupCode.Instance);
            nyasmCode.AddCode(NyasmEndGroupCode.Instance);
        }
        return nyasmCode;
    }

    public override void collectInformation(IServiceProvider provider)
    {
        var cfg = provider.GetService<IProgramConfig>();
        base.collectInformation(provider);
        var serv = provider.GetService<IVariableLeftShiftImplementService>();
        impls = serv.FindImplements(provider, new AssignExpression {
            Lhs = new SingleVariableExpression { Op = Operands[0] },
            Rhs = new LeftShiftExpression {
                Lhs = Operands[1],
                Rhs = Operands[2]
            }});
        foreach (var o in impls)
        {
            o.CollectInformation(provider);
        }
        // The interrupt flags do not depend on impls. A REGISTER8 in any one of the three
        // positions is enough to pick SHIFT8_INTERRUPT.
        if (InInterrupt)
        {
            if (Operands[0].NY9TType == NY9TSymbolType.REGISTER8
                || Operands[1].NY9TType == NY9TSymbolType.REGISTER8
                || Operands[2].NY9TType == NY9TSymbolType.REGISTER8)
            {
                cfg.Set(ConfigId.SHIFT8_INTERRUPT);
            }
            else
            {
                cfg.Set(ConfigId.SHIFT4_INTERRUPT);
            }
        }
        // This flag is set unconditionally, even when no command matched.
        cfg.Set(ConfigId.LEFT_SHIFT);
    }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
        base.validate(ec, provider);
        if (impls.Any())
        {
            foreach (var o in impls)
            {
                o.Validate(ec, provider);
            }
        }
        else
        {
            // An empty match set is reported as an incorrect operand at the step's location.
            ec.Add(Location, QCodeErrorId.NY9T_INCORRECT_OPERAND);
        }
    }
}
}
