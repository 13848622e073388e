/*
 * Turns a composite step into one model step that holds its children. Each child is built through
 * the root path builder, marked InMacro, and given its own source location. The result is a plain
 * StepCollection, or a StepRepeatSet when a repeat extension is attached.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators {
    class CompositeStepHandler : StepCreateHandler {
        private readonly IPathStepBuilder _root;

        public CompositeStepHandler(IPathStepBuilder root) {
            this._root = root;
        }

        protected override Quaneno.QCode.Compiler.IQCodeStep CreateStep(QCode.Syntax.IStep node) {
            var comp = node as CompositeStep;
            // Any node that is not a CompositeStep gives null.
            if (comp == null) return null;
            var list = new List<Step>();
            foreach (var step in comp.Steps)
            {
                var st = _root.BuildStep(step);
                st.InMacro = true;
                st.Location = step.Location;
                list.Add(st);
            }
            var extRepeat = comp.Extensions.OfType<Quaneno.QCode.Syntax.Steps.StepExtensionRepeat>().FirstOrDefault();
            if (extRepeat == null)
            {
                var ret = new StepCollection();
                ret.Steps.AddRange(list);
                return ret;
            }
            else
            {
                // The repeat count is the first number token among the extension's children.
                // First() throws if there is none.
                var ret = new StepRepeatSet() { Repeat = extRepeat.Children.OfType<Syntax.INumberToken>().First().Value };
                ret.Steps.AddRange(list);
                return ret;
            }
        }
    }
}
