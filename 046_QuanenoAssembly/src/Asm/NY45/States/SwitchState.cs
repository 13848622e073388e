/*
 * Assembler-time switch. The whole body is recorded as one macro, and case, default and break mark
 * indexes into its statement list. A case equal to the switch value sets the start index, a
 * default sets it only if none is set yet, and the next break sets the end index. On expansion,
 * the statements between the two indexes run once.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.NY45.Statements;
using Quaneno.Assembly.Asm.NY45.Symbols;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.NY45.States
{
    class SwitchState : AbstractLoopState
    {
        private readonly AsmNumber _expr;
        private int _statementEndIdx;
        /// <summary>
        /// -1 means no case was selected, so TrueCase is an empty macro.
        /// </summary>
        private int _TrueStatementIdx = -1;
        private bool _firstTime = true;

        public SwitchState(IState parent, AsmNumber expr, ISrcLoc srcLoc) : base(parent, srcLoc)
        {
            _expr = expr;
            Macro = new NY45Macro(srcLoc, "case");
        }

        public SwitchState(MacroDefineState parent, ISrcLoc srcLoc) : base(parent, srcLoc)
        {
        }

        public bool LookDefault { get; private set; }

        public Macro TrueCase
        {
            get
            {
                var macro = new NY45Macro(StartLocation, "switch");
                if (_TrueStatementIdx == -1) return macro;
                // Copies statements from the start index up to the end index; with no break the
                // end index stays 0 and nothing is copied.
                while (_TrueStatementIdx < _statementEndIdx)
                {
                    macro.AddStatement(((NY45Macro)Macro).StatementList[_TrueStatementIdx]);
                    _TrueStatementIdx++;
                }
                return macro;
            }
        }

        public bool AddCase(AsmNumber expr)
        {
            if (expr != _expr) return false;
            _TrueStatementIdx = ((NY45Macro)Macro).StatementCount;
            // Clearing the end index lets the next break close this case.
            _statementEndIdx = 0;
            return true;
        }

        public void AddDefault()
        {
            LookDefault = true;
            if (_TrueStatementIdx == -1)
                _TrueStatementIdx = ((NY45Macro)Macro).StatementCount;
        }

        public void EndSw()
        { }

        public void AddBreak()
        {
            if (_TrueStatementIdx != -1 && _statementEndIdx == 0)
                _statementEndIdx = ((NY45Macro)Macro).StatementCount;
        }

        protected override void ExpandMacro(IAssemblingContext context)
        {
            context.DoStatement(new NY45ExpandMacroStatement(StartLocation, TrueCase));
        }

        protected override bool ExpandCondtion(IAssemblingContext context)
        {
            if (_firstTime)
            {
                _firstTime = false;
                return true;
            }
            // Only one pass ever runs.
            return false;
        }

        public override MessageCode GetBrokenStateMessage()
        {
            return MessageCode.E11214;
        }
    }
}
