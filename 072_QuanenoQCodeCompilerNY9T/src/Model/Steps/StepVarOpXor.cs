/*
 * Compiles result = op1 ^ op2 into NY9T assembly through commands chosen by
 * IVariableXorImplementService. collectInformation builds the assignment expression, stores the
 * matches in impls and has each command collect its own information. validate and codegen depend
 * on impls, so they come after it. No match produces an incorrect-operand error, and output longer
 * than one entry is framed by a comment and group markers.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using System;
using System.Linq;

internal class StepVarOpXor : AbstractStepVarOp
{
    /// <summary>
    /// Matched XOR commands. The field stays null until collectInformation.
    /// </summary>
    private IEnumerable<IOperandCommand> impls;

    public StepVarOpXor(ITextLocation loc, NY9TOperand result, NY9TOperand op1, NY9TOperand op2)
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
        // A single entry goes out without a wrapper. Otherwise, for example, three entries become:
        // "a=b^c" comment, begin, the three entries, end.
        if (nyasmCode.CodeCount > 1)
        {
            nyasmCode.InsertCode(0, new NyasmComment(string.Format("{0}={1}^{2}", Operands[0], Operands[1], Operands[2])))
                .InsertCode(1, NyasmBeginGroupCode.Instance);
            nyasmCode.AddCode(NyasmEndGroupCode.Instance);
        }
        return nyasmCode;
    }

    public override void collectInformation(IServiceProvider provider)
    {
        base.collectInformation(provider);
        var serv = provider.GetService<IVariableXorImplementService>();
        impls = serv.FindImplements(provider, new AssignExpression {
            Lhs = new SingleVariableExpression { Op = Operands[0] },
            Rhs = new XorExpression {
               Lhs = Operands[1],
               Rhs = Operands[2]
            }});
        foreach (var o in impls)
        {
            o.CollectInformation(provider);
        }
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
            // An empty impls means the operand combination has no implementation. The error is
            // reported at the step's location.
            ec.Add(Location, QCodeErrorId.NY9T_INCORRECT_OPERAND);
        }
    }
}
}
