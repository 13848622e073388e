/*
 * Compiles target = op1 % op2 into NY9T assembly by using the commands that
 * IVariableModuloImplementService finds for the expression. collectInformation fills impls and
 * forwards information gathering to each command, so it must run before validate and codegen.
 * validate flags an incorrect operand when nothing matched. codegen joins the output and wraps
 * multi-entry results in a comment and group markers.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using System;
using System.Linq;

internal class StepVarOpMod : AbstractStepVarOp
{
    /// <summary>
    /// Matched modulo commands. The field is null until collectInformation.
    /// </summary>
    private IEnumerable<IOperandCommand> impls;

    /// <summary>
    /// The constructor takes no location parameter. The step's span is merged from the target's
    /// location to op2's location.
    /// </summary>
    public StepVarOpMod(NY9TOperand target, NY9TOperand op1, NY9TOperand op2)
        : base(TextLocationUtil.Merge(target.Location, op2.Location))
    {
        Operands.Add(target);
        Operands.Add(op1);
        Operands.Add(op2);
    }

    public override void collectInformation(IServiceProvider provider)
    {
        base.collectInformation(provider);
        var serv = provider.GetService<IVariableModuloImplementService>();
        impls = serv.FindImplements(provider, new AssignExpression {
            Lhs = new SingleVariableExpression { Op = Operands[0] },
            Rhs = new ModuloExpression {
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
            // Without a matching command the operand types are unsupported, so the error covers
            // the step's merged span.
            ec.Add(Location, QCodeErrorId.NY9T_INCORRECT_OPERAND);
        }
    }

    public override INyasmCode codegen(IServiceProvider provider)
    {
        var nyasmCode = new NyasmCodeCollection()
            .AddCode(impls.Select(o => o.Codegen(provider)));
        // One entry is returned bare. With more entries, an "a=b%c" comment and begin marker go in
        // front and an end marker goes after.
        if (nyasmCode.CodeCount > 1)
        {
            nyasmCode.InsertCode(0, new NyasmComment(string.Format("{0}={1}%{2}", Operands[0], Operands[1], Operands[2])))
                .InsertCode(1, NyasmBeginGroupCode.Instance);
            nyasmCode.AddCode(NyasmEndGroupCode.Instance);
        }
        return nyasmCode;
    }
}
}
