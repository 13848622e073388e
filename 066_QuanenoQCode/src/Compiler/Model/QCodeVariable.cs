using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A variable of the variable sections, with its width and its initial value if one is given.
    /// </summary>
    internal class QCodeVariable
    {
        public QCodeVariable(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        public QCodeVariableType VarType { get; set; }

        /// <summary>
        /// Initial value expression, null when the statement gives none.
        /// </summary>
        public Syntax.IExpression InitExpr { get; set; }

        public ITextLocation Location { get; set; }

        public ITextLocation NameLocation { get; set; }
    }
}
