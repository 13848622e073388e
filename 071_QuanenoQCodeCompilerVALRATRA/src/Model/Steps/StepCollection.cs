/*
 * Groups child steps into one step and forwards each compiler pass to the children in list order.
 * Information collection, validation and code generation run on every child, and codegen
 * concatenates their output into one collection.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepCollection : Step
    {
        public readonly List<Step> Steps = new List<Step>();

        public override void Accept(IQCodeModelVisitor visitor)
        {
            // The visitor sees this collection first and then each child in list order.
            base.Accept(visitor);
            foreach (Step s in Steps)
            {
                s.Accept(visitor);
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            foreach (Step s in Steps)
            {
                s.collectInformation(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            foreach (Step s in Steps)
            {
                s.validate(ec, provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection ret = new NyasmCodeCollection();
            foreach (Step s in Steps)
            {                
                ret.AddCode(s.codegen(provider));       
            }
            return ret;
        }
    }
}
