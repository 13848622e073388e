using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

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

        /// <summary>
        /// Counts the references the step makes to resources, labels and the like.
        /// </summary>
        void calcRefCount(IServiceProvider provider);

        /// <summary>
        /// The assembler code of the step.
        /// </summary>
        INyasmCode codegen(IServiceProvider provider);
    }
}
