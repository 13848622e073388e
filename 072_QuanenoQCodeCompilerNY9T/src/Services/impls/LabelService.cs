/*
 * Answers label questions against the program's Labels dictionary. Contains tests a name, and
 * GetLabel returns the label for that name.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using Quaneno.QCode.Compiler.NY9T.Model;

    internal class LabelService : ILabelService
    {
        #region Fields

        private readonly QCodeProgram prog;

        #endregion Fields

        #region Constructors

        public LabelService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        #endregion Constructors

        #region Methods

        public bool Contains(string name)
        {
            return prog.Labels.ContainsKey(name);
        }

        public QCodeLabel GetLabel(string name)
        {
            // The presence check comes first, so an absent name returns null instead of reaching
            // the indexer.
            if (prog.Labels.ContainsKey(name))
            {
                return prog.Labels[name];
            }
            else
            {
                return null;
            }
        }

        #endregion Methods
    }
}
