namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    using Symbols;
    using Asm.Parser;
    using Asm.States;

    /// <summary>
    /// A member of a struct layout that works out its own offset inside the struct.
    /// </summary>
    internal interface IStructItem : IStatement, INode
    {
        string GetName();

        IStructSymbol GetSymbol();

        /// <summary>
        /// process struct, tell calculate end of address
        /// </summary>
        /// <param name="context">assemble context</param>
        /// <param name="offset">current struct offset</param>
        /// <returns>next struct offset</returns>
        int ProcessStruct(StateStack stack, IAssemblingContext context, int offset);
    }
}
