/*
 * Compiles the assignment result = op1 | op2 into NY9T assembly using the operand commands that
 * IVariableOrImplementService finds for that expression. collectInformation must run first,
 * because it alone fills impls, and validate and codegen both read it. validate reports an
 * incorrect-operand error when no command matches. codegen joins the commands' output and frames
 * it with a comment and group markers when it has several entries.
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

internal class StepVarOpAssignOr : AbstractStepVarOp
{
    /// <summary>
    /// Commands matched to this step's operand types. The field stays null until collectInformation
    /// assigns it.
    /// </summary>
    private IEnumerable<IOperandCommand> impls;

    public StepVarOpAssignOr(ITextLocation loc, NY9TOperand result, NY9TOperand op1, NY9TOperand op2)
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
        // Output of a single entry is returned as it is. Only longer sequences get the readable
        // comment and the grouping.
        if (nyasmCode.CodeCount > 1)
        {

            // The comment goes at index 0 and the begin marker at index 1, both ahead of the
            // generated code. For example, three entries become: comment, begin, the three
            // entries, end.
            nyasmCode.InsertCode(0, new NyasmComment(string.Format("{0}={1}|{2}", Operands[0], Operands[1], Operands[2])));
            nyasmCode.InsertCode(1, NyasmBeginGroupCode.Instance);
            nyasmCode.AddCode(NyasmEndGroupCode.Instance);
        }
        return nyasmCode;
    }

    public override void collectInformation(IServiceProvider provider)
    {
        base.collectInformation(provider);
        var serv = provider.GetService<IVariableOrImplementService>();
        impls = serv.FindImplements(provider, new AssignExpression {
            Lhs = new SingleVariableExpression { Op = Operands[0] },
            Rhs = new OrExpression {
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
            // An empty match means no command supports this mix of operands. The error is placed
            // at the whole step's location.
            ec.Add(Location, QCodeErrorId.NY9T_INCORRECT_OPERAND);
        }
    }
}
}
