using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Single step within a path; ParentPath links it back to its owner.
    /// </summary>
    internal interface IQCodeStep
    {
        ITextLocation Location { get; }
        IQCodePath ParentPath { get; set; }
        void Accept(IQCodeModelVisitor visitor);
    }
}
