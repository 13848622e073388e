/*
 * Compiles result = op1 >> op2 into NY9T assembly through the commands found by
 * IVariableRightShiftImplementService. It also records in the program config that a right shift is
 * used. collectInformation must run before validate and codegen, because it alone sets impls.
 * Inside an interrupt it sets a shift flag sized by the operands: SHIFT8_INTERRUPT when any
 * operand is an 8-bit register, otherwise SHIFT4_INTERRUPT.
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

internal class StepVarOpAssignRightShift : AbstractStepVarOp
{
    /// <summary>
    /// Commands chosen for this operand combination. The field is null until collectInformation
    /// runs.
    /// </summary>
    private IEnumerable<IOperandCommand> impls;

    public StepVarOpAssignRightShift(ITextLocation loc, NY9TOperand result, NY9TOperand op1, NY9TOperand op2)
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
        // A single generated entry is returned without a wrapper. Longer output gets an "a=b>>c"
        // comment plus begin and end group markers around it.
        if (nyasmCode.CodeCount > 1)
        {
            nyasmCode.InsertCode(0, new NyasmComment(string.Format("{0}={1}>>{2}", Operands[0], Operands[1], Operands[2])));
            nyasmCode.InsertCode(1, NyasmBeginGroupCode.Instance);
            nyasmCode.AddCode(NyasmEndGroupCode.Instance);
        }
        return nyasmCode;
    }

    public override void collectInformation(IServiceProvider provider)
    {
        var cfg = provider.GetService<IProgramConfig>();
        base.collectInformation(provider);
        var serv = provider.GetService<IVariableRightShiftImplementService>();
        impls = serv.FindImplements(provider, new AssignExpression {
            Lhs = new SingleVariableExpression { Op = Operands[0] },
            Rhs = new RightShiftExpression {
                Lhs = Operands[1],
                Rhs = Operands[2]
            }});
        foreach (var o in impls)
        {
            o.CollectInformation(provider);
        }
        // The interrupt flags are set whether or not any command matched. For example, if only
        // Operands[2] is REGISTER8, that alone selects SHIFT8_INTERRUPT.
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
        // RIGHT_SHIFT is set on every call, whether or not the step is in an interrupt and even
        // when impls is empty.
        cfg.Set(ConfigId.RIGHT_SHIFT);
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
            // When no command fits the operand types, an incorrect-operand error is reported at
            // the step's location.
            ec.Add(Location, QCodeErrorId.NY9T_INCORRECT_OPERAND);
        }
    }
}
}
