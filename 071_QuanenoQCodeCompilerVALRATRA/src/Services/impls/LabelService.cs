/*
 * Stores and looks up labels in the program's label dictionary.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.Service;

    class LabelService : ILabelService
    {
        private readonly QCodeProgram prog;

        public LabelService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public bool Contains(string name)
        {
            // Uses the name exactly as given, while Add stores keys in lower case. Callers should
            // pass lower-case names unless the dictionary's comparer ignores case.
            return prog.Labels.ContainsKey(name);
        }

        public QCodeLabel GetLabel(string name)
        {
            if (prog.Labels.ContainsKey(name))
                return prog.Labels[name];
            return null;
        }

        /// <summary>
        /// Stores the label under its lower-cased name and keeps the first one. A later label whose
        /// name matches apart from case is dropped without any error.
        /// </summary>
        public void Add(QCodeLabel label)
        {
            if (!prog.Labels.ContainsKey(label.Name.ToLower()))
                prog.Labels[label.Name.ToLower()] = label;
        }
    }
}
