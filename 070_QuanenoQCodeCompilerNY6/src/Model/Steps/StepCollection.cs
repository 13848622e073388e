/*
 * A composite step that holds an ordered list of child steps. Each pass over the model walks the
 * children in list order. Visiting, information collection, validation and code generation are
 * forwarded to every child. The code from all the children is joined into one collection.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepCollection : Step
    {
        /// <summary>
        /// The field is readonly, but the list itself can still be changed. Children are added by
        /// the code that builds the step.
        /// </summary>
        public readonly List<Step> Steps = new List<Step>();

        public override void Accept(IQCodeModelVisitor visitor)
        {
            // The collection itself is visited before its children, so a visitor sees a parent
            // before its contents.
            base.Accept(visitor);
            foreach (var o in this.Steps)
            {
                o.Accept(visitor);
            }
        }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            foreach (var o in this.Steps)
            {
                o.collectInformation(serviceProvider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            // Errors from all children pile up in the same collector. One failing child does not
            // stop the others from being checked.
            foreach (var o in this.Steps)
            {
                o.validate(ec, serviceProvider);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var code = new NyasmCodeCollection();
            foreach (var o in this.Steps)
            {
                // The children's code is appended in list order. Nested collections add their code
                // as one block.
                code.AddCode(o.codegen(serviceProvider));
            }
            return code;
        }
    }
}
