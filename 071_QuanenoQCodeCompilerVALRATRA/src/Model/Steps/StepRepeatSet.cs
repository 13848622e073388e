/*
 * Models a block of nested steps repeated a fixed number of times, with one generator for QCI
 * macros and one for STC sentence macros. Each generator emits a start macro carrying the count, a
 * fresh loop label, the children's code in order, and an end macro naming the label.
 * collectInformation sets a loop flag for the current context. It hands this set's path to every
 * child before collecting the child's information, and it records foreground usage for nested PATH
 * steps. Accept, Resolve, calcRefCount and validate all recurse into the children, and validate
 * also checks the count and condition kinds.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepRepeatSet : Step
    {
        /// <summary>
        /// Defaults to 1; validate accepts only values from 1 to 15.
        /// </summary>
        int repeat = 1;
        public int Repeat { get { return repeat; } set { repeat = value; } }

        List<Step> steps = new List<Step>();
        /// <summary>
        /// No setter is offered; the parser or caller fills the returned list in place.
        /// </summary>
        public List<Step> Steps { get { return steps; } }

        public StepRepeatSet()
        {
            this.Type = StepType.MACRO;
        }

        public override bool SupportsSentence => true;

        public override void Accept(IQCodeModelVisitor visitor)
        {
            // The set itself is visited before its children (pre-order).
            base.Accept(visitor);

            foreach (var item in steps)
            {
                item.Accept(visitor);
            }
        }

        public override INyasmCode codegenForSentence(System.IServiceProvider provider)
        {
            // A new id is taken on each call, so nested or sibling repeat sets get distinct
            // labels, e.g. id 7 gives L_STC_SecLoop7.
            var id = StepIdCounter.GetId();
            var loopLabel = "L_STC_SecLoop" + id;

            var repo = new NyasmCodeCollection();
            repo.AddCode(new INyasmCode[]{
                new NyasmCommand("M_STC_SecStart",new NyasmNumberExpression(repeat,16,4))
            });

            repo.AddCode(new NyasmLabel(loopLabel));

            foreach (var item in steps)
            {
                repo.AddCode(item.codegenForSentence(provider));
            }

            // The end macro refers back to the loop label emitted above, so the label must come
            // before the children's code.
            repo.AddCode(
                new NyasmCommand("M_STC_SecEnd",new NyasmIdentifierExpression(loopLabel))
            );

            return repo;
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            var id = StepIdCounter.GetId();
            // This generator uses a different prefix from the sentence form, but draws from the
            // same id counter.
            var loopLabel = "L_QC_SecRpt" + id;

            var repo = new NyasmCodeCollection();
            repo.AddCode(new INyasmCode[]{
                new NyasmCommand("M_QCI_SecRptOn",FBG,new NyasmNumberExpression(repeat,16,4))
            });

            repo.AddCode(new NyasmLabel(loopLabel));

            foreach (var item in steps)
            {
                repo.AddCode(
                    item.codegen(provider)
                );
            }

            repo.AddCode(
                new NyasmCommand("M_QCI_SecRptEnd",FBG,new NyasmIdentifierExpression(loopLabel))
            );

            return repo;
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            foreach (var item in steps)
            {
                item.calcRefCount(provider);
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            var option = provider.GetService<IOptionService>();
            var pathService = provider.GetService<IPathService>();

            // More than one of these flags can be set if more than one context test is true.
            if(IsFg) config.Set(ConfigId.FG_LOOP);
            if(IsBg1) config.Set(ConfigId.BG1_LOOP);
            if(IsBg2) config.Set(ConfigId.BG2_LOOP);


            foreach (var item in steps)
            {
                // The child is tied to this set's path, and the other kind of path is cleared
                // before the child runs its own collectInformation. This keeps the child's context
                // the same as the set's.
                if(IsBg1 || IsBg2)
                {
                    item.BgPath = this.BgPath;
                    item.FgPath = null;
                }else if(IsFg)
                {
                    item.FgPath = this.FgPath;
                    item.BgPath = null;
                }

                item.collectInformation(provider);


                // Only direct PATH children are handled here; a PATH nested deeper is left to its
                // own container.
                if(item.Type == StepType.PATH)
                {
                    var p = item as StepPath;

                    // Recorded on every VALRATRA body (only a body of another family was left out).
                    {
                        if(pathService.ContainsFgPath(p.Name) && IsFg)
                        {
                            var path = pathService.GetFgPath(p.Name);
                            if(InInterrupt)
                            {
                                path.UsedInInterrupt = true;
                            }else
                            {
                                path.UsedNormally = true;
                            }
                        }
                    }
                }
            }

            
        }

        public override void Resolve(IServiceProvider provider)
        {
            foreach (var item in steps)
            {
                item.Resolve(provider);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Example: a repeat of 0 or 16 is reported, but the children are still validated
            // afterwards.
            if(repeat > 15 || repeat <= 0)
            {
                ec.Add(Location, QCodeErrorId.ERR_MACRO_REPEAT_MUST_BE_1_UNTIL_15);
            }

            foreach (var item in steps)
            {
                item.validate(ec, provider);

                // Composite conditions are rejected only for direct children of the set, after
                // their own validation has run.
                if(item is StepConditionalBase)
                {
                    var cb = item as StepConditionalBase;

                    if(cb.ContainsComposite)
                    {
                        ec.Add(cb.Location, QCodeErrorId.ERR_INVALID_CONDITION_NOT_SUPPORT_COMPOSITE_IN_REPEAT_OR_COND_FUNC);
                    }
                }
            }
        }
    }
}
