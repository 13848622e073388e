/*
 * Step property node that can be walked by a model visitor.
 */
namespace Quaneno.QCode.Compiler
{
    internal interface IStepProperty
    {
        void Accept(IQCodeModelVisitor visitor);
    }
}
