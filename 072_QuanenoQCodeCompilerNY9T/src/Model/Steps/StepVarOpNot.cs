/*
 * Compiles a single-operand NOT step into NY9T assembly with the commands that
 * IVariableNotImplementService finds for a NotExpression over that operand. collectInformation
 * sets impls and must run before validate and codegen. An empty match is reported as an incorrect
 * operand. Multi-entry output is wrapped in a "!x" comment and group markers.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;
using System;
using System.Linq;

internal class StepVarOpNot : AbstractStepVarOp
{
    /// <summary>
    /// Matched NOT commands. The field is null until collectInformation.
    /// </summary>
    private IEnumerable<IOperandCommand> impls;

    public StepVarOpNot(ITextLocation loc, NY9TOperand result)
        : base(loc)
    {
        Operands.Add(result);
    }

    public override INyasmCode codegen(IServiceProvider provider)
    {
        var nyasmCode = new NyasmCodeCollection()
            .AddCode(impls.Select(o => o.Codegen(provider)));
        if (nyasmCode.CodeCount > 1)
        {
            // The comment has only the operand, for example "!v". The begin marker follows it at
            // index 1, before the generated entries.
            nyasmCode.InsertCode(0, new NyasmComment(string.Format("!{0}", Operands[0]))).InsertCode(1, NyasmBeginGroupCode.Instance);
            nyasmCode.AddCode(NyasmEndGroupCode.Instance);
        }
        return nyasmCode;
    }

    public override void collectInformation(IServiceProvider provider)
    {
        base.collectInformation(provider);
        var serv = provider.GetService<IVariableNotImplementService>();
        // The operand is passed directly in a NotExpression with no assignment wrapper, since the
        // single operand is both source and target.
        impls = serv.FindImplements(provider, new NotExpression{Op = Operands[0]});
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
            // No command supports this operand's type, so the error goes to the step's location.
            ec.Add(Location, QCodeErrorId.NY9T_INCORRECT_OPERAND);
        }
    }
}
}
