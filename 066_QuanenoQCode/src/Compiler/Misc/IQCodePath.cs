/*
 * Named path holding an ordered list of steps, with a settable location, walkable by a model
 * visitor.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodePath
    {
        ITextLocation Location { get; set; }
        string Name { get; }
        IList<IQCodeStep> Steps { get; }
        void Accept(IQCodeModelVisitor visitor);
    }
}
