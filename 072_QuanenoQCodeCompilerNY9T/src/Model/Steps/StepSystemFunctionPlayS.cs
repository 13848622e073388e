/*
 * Inlines a named sentence as a PlayS step. collectInformation marks the sentence and the program
 * config with the contexts that play it (foreground, BG1, BG2). validate reports use inside an
 * interrupt or an unknown name, and calcRefCount adds a reference to the name through the path
 * service. codegen emits the sentence's own steps in place, rebinding each one to this step's path
 * first.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionPlayS : StepSystemFunction
    {
        private static int id = 0; 

        public StepSystemFunctionPlayS()
        {
            this.Type = StepType.SENTENCE;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            var ss = provider.GetService<ISentenceService>();
            // Only a known sentence gets usage flags; an unknown name is left for validate to
            // report.
            if (ss.Contains(this.Name))
            {
                var sentence = ss.GetSentence(this.Name);
                if (IsBg1)
                    sentence.UsedInBg1 = true;
                else if (IsBg2)
                    sentence.UsedInBg2 = true;
                else
                    sentence.UsedInFg = true;
            }
            // Inside a subroutine, the play flags follow every context the subroutine is used in,
            // so a subroutine called from both foreground and BG1 sets both configs.
            if (InSubroutine)
            {
                var sub = this.Subroutine;
                if (sub.UsedInBg1)
                    config.Set(ConfigId.BG1_PLAYS);
                if (sub.UsedInBg2)
                    config.Set(ConfigId.BG2_PLAYS);
                if (sub.UsedInFg)
                    config.Set(ConfigId.FG_PLAYS);
            }
            if (IsFg)
                config.Set(ConfigId.FG_PLAYS);
            if (IsBg1)
                config.Set(ConfigId.BG1_PLAYS);
            if (IsBg2)
                config.Set(ConfigId.BG2_PLAYS);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ss = provider.GetService<ISentenceService>();
            if (this.InInterrupt)
                ec.Add(Location, QCodeErrorId.E2010_SYSTEM_FUNCTION_USAGE_WRONG, "PlayS");
            // Errors are collected rather than thrown, so one step can report both E2010 and
            // E0550.
            if (!ss.Contains(this.Name.ToLower().Trim()))
                ec.Add(Location, QCodeErrorId.E0550_UNDEFINED_PATH, this.Name);
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            var ss = provider.GetService<IPathService>();
            ss.AddRefCount(this.Name, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            id++;
            var ss = provider.GetService<ISentenceService>();
            // The sentence is fetched without a Contains check, relying on validate having
            // reported unknown names.
            var sentence = ss.GetSentence(this.Name);
            var ret = new NyasmCodeCollection();

            foreach (var step in sentence.StepsImpl)
            {
                // The sentence's step objects are shared and mutated here, so their paths keep
                // whatever the latest generating PlayS assigned.
                if (this.IsBg1 || this.IsBg2)
                {
                    step.BgPath = this.BgPath;
                    step.FgPath = null;
                    ret.AddCode(step.codegen(provider));
                }
                else
                {
                    step.BgPath = null;
                    step.FgPath = this.FgPath;
                    ret.AddCode(step.codegen(provider));
                }
            }
            return ret;
        }

        /// <summary>
        /// These five path kinds are refused for this step.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.LIT, PathType.STR, PathType.CMP, PathType.TABLE, PathType.UNIT };
            }
        }
    }
}
