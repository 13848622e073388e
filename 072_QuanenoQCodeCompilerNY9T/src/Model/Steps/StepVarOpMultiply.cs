/*
 * Compiles a multiplication into NY9T assembly, either result = a * b or a two-operand result [hi,
 * lo] = a * b, through commands from IVariableMultiplyImplementService. collectInformation chooses
 * the expression shape by operand count and fills impls. It also sets the MULTIPLY config flag,
 * and sets LEFT_SHIFT_16 when the first operand is an 8-bit register. validate runs after it and
 * adds errors for a missing match, for use inside an interrupt, and for 8-bit register operands on
 * the QuanenoY1 family.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Linq;
using MicroControllerId = Quaneno.Core.MaskRomId;

internal class StepVarOpMultiply : AbstractStepVarOp
{
    /// <summary>
    /// Matched multiply commands. The field is null until collectInformation runs.
    /// </summary>
    private IEnumerable<IOperandCommand> impls;

    /// <summary>
    /// The four-operand form stores the two result operands first, followed by the two factors.
    /// </summary>
    public StepVarOpMultiply(ITextLocation loc, NY9TOperand op1, NY9TOperand op2, NY9TOperand op3, NY9TOperand op4)
        : base(loc)
    {
        Operands.Add(op1);
        Operands.Add(op2);
        Operands.Add(op3);
        Operands.Add(op4);
    }

    /// <summary>
    /// The three-operand form stores the result, then the two factors. Operands.Count later tells
    /// the two forms apart.
    /// </summary>
    public StepVarOpMultiply(ITextLocation loc, NY9TOperand op1, NY9TOperand op2, NY9TOperand op3)
        : base(loc)
    {
        Operands.Add(op1);
        Operands.Add(op2);
        Operands.Add(op3);
    }


    public override INyasmCode codegen(IServiceProvider provider)
    {
        var nyasmCode = new NyasmCodeCollection()
            .AddCode(impls.Select(o => o.Codegen(provider)));
        if (nyasmCode.CodeCount > 1)
        {
            // The comment text follows the form. With three operands it reads "a=b*c". With four
            // it reads "[a,b]=c*d".
            nyasmCode.InsertCode(0, new NyasmComment(Operands.Count == 3 ?
                        string.Format("{0}={1}*{2}", Operands[0], Operands[1], Operands[2]) :
                        string.Format("[{0},{1}]={2}*{3}", Operands[0], Operands[1], Operands[2], Operands[3])))
                .InsertCode(1, NyasmBeginGroupCode.Instance);
            nyasmCode.AddCode(NyasmEndGroupCode.Instance);
        }
        return nyasmCode;
    }

    public override void collectInformation(IServiceProvider provider)
    {
        base.collectInformation(provider);
        var serv = provider.GetService<IVariableMultiplyImplementService>();
        // With four operands, the first two become a MultipleVariableExpression on the left side
        // and the last two are the factors.
        if (Operands.Count == 4)
        {
            impls = serv.FindImplements(provider, new AssignExpression {
            Lhs = new MultipleVariableExpression().Add(Operands[0]).Add(Operands[1]),
            Rhs = new MultiplyExpression {
                Lhs = Operands[2],
                Rhs = Operands[3]
            }});
        }
        else
        {
            impls = serv.FindImplements(provider, new AssignExpression {
            Lhs = new SingleVariableExpression { Op = Operands[0] },
            Rhs = new MultiplyExpression {
                Lhs = Operands[1],
                Rhs = Operands[2]
            }});
        }
        foreach (var o in impls)
        {
            o.CollectInformation(provider);
        }
        // MULTIPLY is set on every call, even when impls is empty.
        var cfgserv = provider.GetService<IProgramConfig>();
        cfgserv.Set(ConfigId.MULTIPLY);
        // Only Operands[0] is checked here. In the four-operand form that is the first of the two
        // result operands.
        if (Operands[0].NY9TType == NY9TSymbolType.REGISTER8)
        {
            cfgserv.Set(ConfigId.LEFT_SHIFT_16);
        }
    }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
        base.validate(ec, provider);
        var opts = provider.GetService<IOptionService>();
        if (impls.Any())
        {
            foreach (var o in impls)
            {
                o.Validate(ec, provider);
            }
        }
        else
        {
            ec.Add(Location, QCodeErrorId.NY9T_INCORRECT_OPERAND);
        }
        // A multiply inside an interrupt is always reported, even when commands matched and
        // validated without errors.
        if (InInterrupt)
        {
            ec.Add(Location, QCodeErrorId.NY9T_CMD_MULTIPLY_IN_INTERRUPT, "multiply command");
        }
        // Only the three listed QuanenoY1 bodies get this check. Each REGISTER8 operand adds its
        // own error at that operand's location, so two such operands give two errors.
        switch (opts.Body.Id)
        {
            case MicroControllerId.QuanenoY1:
            case MicroControllerId.QuanenoY1A:
            case MicroControllerId.QuanenoY1A_D1:
                foreach (NY9TOperand o in Operands)
                {
                    if (o.NY9TType == NY9TSymbolType.REGISTER8)
                    {
                        ec.Add(o.Location, QCodeErrorId.NY9T_INCORRECT_OPERAND );
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Path types this step must not appear in. A new array is built on every read.
    /// </summary>
    protected override IEnumerable<PathType>  ForbiddenPaths {
        get
        {
            return new PathType[] {
                PathType.VECTOR16,
                PathType.VECTOR18,
                PathType.VECTOR20,
                PathType.VECTOR22,
                PathType.VECTOR24,
            };
        }
    }
}
}
