/*
 * Bundles child steps into one step and passes each compiler pass on to them in list order. Accept
 * visits this collection through the base class before its children. collectInformation and
 * validate act only on the children. codegen joins each child's output, in the same order, into
 * one NyasmCodeCollection.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// Step集合类。
    /// </summary>
    class StepCollection : Step
    {
        #region fields

        /// <summary>
        /// Child steps in the order they run. The field is readonly, so the list instance never
        /// changes, but any holder can add or remove entries.
        /// </summary>
        public readonly List<Step> Steps = new List<Step>();
        #endregion

        #region ctor

        public StepCollection()
        {
        }
        #endregion

        #region methods

        /// <summary>
        /// 允许访问者。
        /// </summary>
        /// <param name="visitor"></param>
        public override void Accept(IQCodeModelVisitor visitor)
        {
            // The base visit comes first, so a visitor sees the collection before any of its
            // children.
            base.Accept(visitor);
            foreach (Step step in Steps)
            {
                step.Accept(visitor);  // iterator children
            }
        }

        /// <summary>
        /// 収集情報。
        /// </summary>
        /// <param name="provider"></param>
        public override void collectInformation(IServiceProvider provider)
        {
            // Only the children are processed here; the collection adds no information of its own.
            foreach (Step step in Steps)
            {
                step.collectInformation(provider);  // iterator children
            }
        }

        /// <summary>
        /// 意味的検査。
        /// </summary>
        /// <param name="ec"></param>
        /// <param name="provider"></param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            foreach (Step step in Steps)
            {
                step.validate(ec, provider);  // iterator children
            }
        }

        /// <summary>
        /// AST->IR。
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection col = new NyasmCodeCollection();
            foreach (Step step in Steps)
            {
                // Output follows the order of Steps. An empty list yields an empty collection
                // rather than null.
                col.AddCode(step.codegen(provider));
            }
            return col;
        }
        #endregion
    }
}
