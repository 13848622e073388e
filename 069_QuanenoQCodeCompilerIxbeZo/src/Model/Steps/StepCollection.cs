/*
 * Groups child steps into one step and passes every compile phase (visiting, information
 * collection, validation, code generation) to the children in list order, so a sequence of steps
 * acts as a single unit.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepCollection : Step
    {
        public readonly List<Step> Steps = new List<Step>();

        public override void Accept(IQCodeModelVisitor visitor)
        {
            // The base visit runs before any child, so a visitor meets the collection ahead of its
            // contents.
            base.Accept(visitor);
            foreach (var item in Steps)
            {
                item.Accept(visitor);
            }
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            foreach (var s in this.Steps)
                s.collectInformation(provider);
        }

        public override void validate(System.IServiceProvider serviceProvider)
        {
            foreach (var s in this.Steps)
                s.validate(serviceProvider);
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // Child code is appended in list order; an empty Steps list yields an empty
            // collection.
            var col = new NyasmCodeCollection();
            foreach (var step in this.Steps)
            {
                col.AddCode(step.codegen(provider));
            }
            return col;
        }
    }
}
