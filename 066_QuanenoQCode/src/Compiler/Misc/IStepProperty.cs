namespace Quaneno.QCode.Compiler.Misc
{
    /// <summary>
    /// Step property that can be visited.
    /// </summary>
    internal interface IStepProperty
    {
        void Accept(IQCodeModelVisitor visitor);
    }
}
