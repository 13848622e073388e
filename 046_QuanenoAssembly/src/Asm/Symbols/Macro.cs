/*
 * Holds a macro's definition: its parameter names, its local symbol names and the statements
 * recorded while it was being defined. It replays those statements whenever the macro is expanded.
 * Definition code fills the three lists through AddParameters, AddLocalSymbol and AddStatement.
 * Execute then passes each recorded statement back to the assembling context and counts the
 * expansion, and ResetExpandCount sets that count back to zero.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.Symbols
{
    internal class Macro : AbstractSymbol
    {
        private readonly List<string> _locals = new List<string>();
        private readonly List<string> _parameters = new List<string>();
        private readonly List<IStatement> _statements = new List<IStatement>();
        private int _expandCount;

        public Macro(ISrcLoc srcLoc, string name)
            : base(srcLoc, name)
        {
        }

        protected List<IStatement> Statements
        {
            get { return _statements; }
        }

        public int ParameterCount
        {
            get { return _parameters.Count; }
        }

        public IList<string> Locals
        {
            // AsReadOnly gives a read-only view over the live list, so callers cannot add locals
            // through it.
            get { return _locals.AsReadOnly(); }
        }

        internal int ExpandCount
        {
            get { return _expandCount; }
        }

        public void AddParameters(params string[] parameters)
        {
            _parameters.AddRange(parameters);
        }

        /// <summary>
        /// The list is indexed directly, so an index outside 0 to ParameterCount minus 1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetParameterName(int index)
        {
            return _parameters[index];
        }

        public void ResetExpandCount()
        {
            _expandCount = 0;
        }

        /// <summary>
        /// The comparison ignores case, so after AddLocalSymbol("Loop") a query for "LOOP" returns
        /// true.
        /// </summary>
        public bool IsSymbolLocal(string name)
        {
            return _locals.Find(
                delegate(string s) { return s.Equals(name, StringComparison.OrdinalIgnoreCase); }) != null;
        }

        public void AddLocalSymbol(params string[] names)
        {
            _locals.AddRange(names);
        }

        /// <summary>
        /// Statements run in the order they were added, and the count rises only after the last one
        /// has been handed to the context.
        /// </summary>
        public virtual void Execute(IAssemblingContext context)
        {
            foreach (IStatement statement in _statements)
            {
                context.DoStatement(statement);
            }

            _expandCount++;
        }

        public void AddStatement(IStatement statement)
        {
            Statements.Add(statement);
        }

        public override EvalResult Evaluate()
        {
            // The number 0 is paired with the macro itself as the result's symbol.
            return new EvalResult(new AsmNumber(0), this);
        }

        public override EvalResult EvalString()
        {
            var result = new EvalResult();
            result.SetMessage(MessageCode.E11007, Name);
            return result;
        }
    }
}
