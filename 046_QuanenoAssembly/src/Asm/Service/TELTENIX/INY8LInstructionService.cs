namespace Quaneno.Assembly.Asm.Service.TELTENIX
{
    using Statements;
    using Chips;

    /// <summary>
    /// Encodes a TELTENIX instruction from its operand expressions.
    /// </summary>
    internal interface INY8LInstructionService
    {
        void Execute(ISrcLoc srcLoc, ITelteNixInstruction instruction, IExpression[] expressions);
    }
}
