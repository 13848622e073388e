/*
 * Defines a symbol for this dialect. It lists only the source location and carries out the
 * assignment through the dialect's own assign statement.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;

    internal class NY45DefineSymbolStatement : DefineSymbolStatement
    {
        /// <summary>
        /// Name and expression are kept here, besides being passed to the base, so the assignment
        /// override can rebuild them into an NY45AssignStatement.
        /// </summary>
        private readonly IExpression _expr;
        private readonly string _name;

        #region Constructors

        public NY45DefineSymbolStatement(ISrcLoc location, string name, IExpression expr)
            : base(location, name, expr)
        {
            _name = name; _expr = expr;
        }

        #endregion Constructors

        #region PrivateMethods
        protected override void PrintList(IListingWriter w, string name, IExpression expr)
        {
            w.Write(Location);
        }

        /// <summary>
        /// The assign statement is processed at once on the same state stack, not passed through
        /// context.DoStatement.
        /// </summary>
        protected override void ProcessAssignStatement(StateStack stateStack, IAssemblingContext context)
        {
            NY45AssignStatement assign = new NY45AssignStatement(Location, _name, _expr);
            assign.Process(stateStack, context);
        }
        #endregion PrivateMethods
    }
}
