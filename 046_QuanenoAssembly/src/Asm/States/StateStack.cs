/*
 * Tracks the nested assembler states, with a GlobalState pushed first at the bottom and the top
 * state answering every symbol query. Pushing and popping also keep two shortcuts up to date:
 * whether a macro definition is open and which one, and which file is current. PreScan and the
 * pass-start methods reset the global table and then pop back to a global state, so each pass
 * starts from the same stack shape.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.States
{
    internal class StateStack
    {
        private readonly Stack<IState> _stack;
        private AssemblingContext _context;
        private FileState _currentFile;


        public StateStack(AssemblingContext context)
        {
            _stack = new Stack<IState>();
            
            Global = new GlobalState();
            _stack.Push(Global);

            _context = context;
        }


        public GlobalState Global { get; private set; } = null;

        public IState CurrentState => _stack.Peek();

        /// <summary>
        /// Statements run only when the top state does not skip, so a false conditional or a macro
        /// definition opened under one suppresses them.
        /// </summary>
        public bool CanProcessStatement
            => !CurrentState.SkipInstruction;

        public bool IsCurrentlyInMacroDefine { get; private set; }

        public MacroDefineState CurrentMacroDefineState { get; private set; }

        public string CurrentFileName
        {
            get
            {
                if (_currentFile != null)
                    return _currentFile.FileName;
                // Empty string while no file state has been pushed.
                return "";
            }
        }


        public void PushState(IState state)
        {
            if (state is MacroDefineState mds)
            {
                IsCurrentlyInMacroDefine = true;
                CurrentMacroDefineState = mds;
            }
            else if (state is FileState fs)
                _currentFile = fs;
            _stack.Push(state);
        }

        public IState PopState()
        {
            var state = _stack.Pop();
            // Enumeration no longer includes the popped state, so the flag stays set only while
            // some MacroDefineState remains below; popping the inner of two nested definitions
            // leaves it on.
            if (IsCurrentlyInMacroDefine)
            {
                bool foundAnother = false;
                foreach (var st in _stack)
                {
                    if (st is MacroDefineState mds)
                    {
                        foundAnother = true;
                        CurrentMacroDefineState = mds;
                    }
                }
                if (!foundAnother)
                    IsCurrentlyInMacroDefine = false;
            }
            else if (state is FileState)
            {
                // After leaving a file, the current file becomes the nearest file state still on
                // the stack; if none is left, _currentFile is not changed.
                foreach (var st in _stack)
                {
                    if (st is FileState fs)
                    {
                        _currentFile = fs;
                        break;
                    }
                }
            }
            return state;
        }

        /// <summary>
        /// A name counts as existing exactly when the current state would refuse to add it, so the
        /// answer follows that state's scoping, including macro-local renaming.
        /// </summary>
        public bool CheckSymbolExists(string name) => !CurrentState.CanAddSymbol(name);

        public void AddSymbol(ISymbol symbol) => CurrentState.AddSymbol(symbol);

        public void RemoveSymbol(string symbolName) => CurrentState.RemoveSymbol(symbolName);

        public ISymbol FindSymbol(string name) => CurrentState.ResolveSymbol(name);

        public void PreScan()
        {
            foreach (var st in _stack)
            {
                if (st is GlobalState gs)
                    gs.PreScan();
            }

            // Pops nested states until a GlobalState is on top, which restores the shape set up by
            // the constructor.
            while (CurrentState is GlobalState == false)
            {
                PopState();
            }
        }

        public virtual void BeginPass1()
        {
            foreach (var st in _stack)
            {
                if (st is GlobalState gs)
                    gs.BeginPass1();
            }

            while (CurrentState is GlobalState == false)
            {
                PopState();
            }
        }

        public virtual void BeginPass2()
        {
            foreach (var st in _stack)
            {
                if (st is GlobalState gs)
                    gs.BeginPass2();
            }

            while (CurrentState is GlobalState == false)
            {
                PopState();
            }
        }

        /// <summary>
        /// Only the global symbol table is visited, whatever state is on top.
        /// </summary>
        public void VisitSymbols(ISymbolVisitor visitor) =>
            Global.VisitSymbols(visitor);
    }
}
