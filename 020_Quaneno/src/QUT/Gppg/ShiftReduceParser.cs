using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace QUT.Gppg {
    /// <summary>
    /// Table driven LALR parser that the generated parsers derive from. The derived class gives
    /// the tables through Initialize and runs the semantic actions in DoAction.
    /// </summary>
    public abstract class ShiftReduceParser<TValue, TSpan> where TSpan : new()
    {
        private AbstractScanner<TValue, TSpan> scanner;
        protected AbstractScanner<TValue, TSpan> Scanner
        {
            get { return scanner; }
            set { scanner = value; }
        }

        protected ShiftReduceParser(AbstractScanner<TValue, TSpan> scanner)
        {
            this.scanner = scanner;
        }

        /// <summary>
        /// The value ($$) and the location (@$) of the rule being reduced: fields, so actions can
        /// set the members of a struct value in place.
        /// </summary>
        protected TValue CurrentSemanticValue;
        protected TSpan CurrentLocationSpan;

        private TSpan LastSpan;
        private int NextToken;
        private State FsaState;
        private bool recovering;
        private int tokensSinceLastError;

        private readonly PushdownPrefixState<State> StateStack = new PushdownPrefixState<State>();
        private readonly PushdownPrefixState<TValue> valueStack = new PushdownPrefixState<TValue>();
        private readonly PushdownPrefixState<TSpan> locationStack = new PushdownPrefixState<TSpan>();

        protected PushdownPrefixState<TValue> ValueStack { get { return valueStack; } }
        protected PushdownPrefixState<TSpan> LocationStack { get { return locationStack; } }

        private int errorToken;
        private int endOfFileToken;
        private string[] nonTerminals;
        private State[] states;
        private Rule[] rules;

        protected void InitRules(Rule[] rules) { this.rules = rules; }
        protected void InitStates(State[] states) { this.states = states; }
        protected void InitNonTerminals(string[] names) { this.nonTerminals = names; }

        protected void InitSpecialTokens(int err, int end)
        {
            errorToken = err;
            endOfFileToken = end;
        }

        protected abstract void Initialize();
        protected abstract void DoAction(int actionNumber);
        protected abstract string TerminalToString(int terminal);

        /// <summary>
        /// Parses the whole input; true when it was accepted, false on an unrecovered syntax error
        /// or an abort.
        /// </summary>
        public bool Parse()
        {
            Initialize();

            NextToken = 0;
            recovering = false;
            tokensSinceLastError = 0;
            StateStack.Clear();
            valueStack.Clear();
            locationStack.Clear();

            FsaState = states[0];
            StateStack.Push(FsaState);
            valueStack.Push(CurrentSemanticValue);
            locationStack.Push(CurrentLocationSpan);

            while (true)
            {
                int action = FsaState.defaultAction;

                if (FsaState.ParserTable != null)
                {
                    if (NextToken == 0)
                    {
                        // The span of the last token read gives the place of empty productions.
                        LastSpan = scanner.yylloc;
                        NextToken = scanner.yylex();
                    }
                    int tableAction;
                    if (FsaState.ParserTable.TryGetValue(NextToken, out tableAction))
                        action = tableAction;
                }

                try
                {
                    if (action > 0)
                    {
                        Shift(action);
                    }
                    else if (action < 0)
                    {
                        Reduce(-action);
                        // Rule 1 is "$accept: start EOF": reducing it accepts the input.
                        if (action == -1)
                            return true;
                    }
                    else if (action == 0)
                    {
                        if (!ErrorRecovery())
                            return false;
                    }
                }
                catch (AcceptException)
                {
                    return true;
                }
                catch (AbortException)
                {
                    return false;
                }
                catch (ErrorException)
                {
                    if (!ErrorRecovery())
                        return false;
                }
            }
        }

        private void Shift(int stateIndex)
        {
            FsaState = states[stateIndex];

            valueStack.Push(scanner.yylval);
            StateStack.Push(FsaState);
            locationStack.Push(scanner.yylloc);

            if (recovering)
            {
                if (NextToken != errorToken)
                    tokensSinceLastError++;

                // Some real tokens shifted after the error: recovery is over.
                if (tokensSinceLastError > 5)
                    recovering = false;
            }

            if (NextToken != endOfFileToken)
                NextToken = 0;
        }

        private void Reduce(int ruleNumber)
        {
            Rule rule = rules[ruleNumber];
            int rhLen = rule.RightHandSide.Length;

            // Default action $$ = $1, and the location spans the whole right hand side.
            if (rhLen == 0)
            {
                CurrentSemanticValue = default(TValue);
                CurrentLocationSpan = LastSpan != null ? LastSpan : new TSpan();
            }
            else
            {
                CurrentSemanticValue = valueStack[valueStack.Depth - rhLen];
                TSpan first = locationStack[locationStack.Depth - rhLen];
                TSpan last = locationStack[locationStack.Depth - 1];
                IMerge<TSpan> merge = first as IMerge<TSpan>;
                CurrentLocationSpan = (rhLen > 1 && merge != null && last != null) ? merge.Merge(last) : first;
            }

            DoAction(ruleNumber);

            for (int i = 0; i < rhLen; i++)
            {
                StateStack.Pop();
                valueStack.Pop();
                locationStack.Pop();
            }

            FsaState = StateStack.TopElement();

            int gotoState;
            if (FsaState.Goto != null && FsaState.Goto.TryGetValue(rule.LeftHandSide, out gotoState))
                FsaState = states[gotoState];

            StateStack.Push(FsaState);
            valueStack.Push(CurrentSemanticValue);
            locationStack.Push(CurrentLocationSpan);
        }

        private bool ErrorRecovery()
        {
            if (!recovering)
                ReportError();

            if (!FindErrorRecoveryState())
                return false;

            ShiftErrorToken();
            bool discard = DiscardInvalidTokens();
            recovering = true;
            tokensSinceLastError = 0;
            return discard;
        }

        private void ReportError()
        {
            StringBuilder errorMsg = new StringBuilder();
            errorMsg.AppendFormat("Syntax error, unexpected {0}", TerminalToString(NextToken));

            // A short list of the expected tokens helps; a long one does not.
            if (FsaState.ParserTable != null && FsaState.ParserTable.Count < 7)
            {
                bool first = true;
                foreach (int terminal in FsaState.ParserTable.Keys)
                {
                    errorMsg.Append(first ? ", expecting " : ", or ");
                    errorMsg.Append(TerminalToString(terminal));
                    first = false;
                }
            }
            scanner.yyerror(errorMsg.ToString());
        }

        private void ShiftErrorToken()
        {
            int oldNext = NextToken;
            NextToken = errorToken;
            Shift(FsaState.ParserTable[NextToken]);
            NextToken = oldNext;
        }

        /// <summary>
        /// Pops states until one that shifts the error token; false when the stack runs out.
        /// </summary>
        private bool FindErrorRecoveryState()
        {
            while (true)
            {
                int action;
                if (FsaState.ParserTable != null &&
                    FsaState.ParserTable.TryGetValue(errorToken, out action) && action > 0)
                    return true;

                StateStack.Pop();
                valueStack.Pop();
                locationStack.Pop();

                if (StateStack.IsEmpty())
                    return false;
                FsaState = StateStack.TopElement();
            }
        }

        /// <summary>
        /// Skips tokens the recovery state cannot take; false when the input ends first.
        /// </summary>
        private bool DiscardInvalidTokens()
        {
            int action = FsaState.defaultAction;

            if (FsaState.ParserTable != null)
            {
                while (true)
                {
                    if (NextToken == 0)
                        NextToken = scanner.yylex();

                    if (NextToken == endOfFileToken)
                        return false;

                    int tableAction;
                    if (FsaState.ParserTable.TryGetValue(NextToken, out tableAction))
                        action = tableAction;

                    if (action != 0)
                        return true;

                    NextToken = 0;
                }
            }
            else if (recovering && tokensSinceLastError == 0)
            {
                // An error right after recovery: drop one token so the parser moves on.
                if (NextToken == endOfFileToken)
                    return false;
                NextToken = 0;
                return true;
            }
            return true;
        }

        protected void YYAccept() { throw new AcceptException(); }
        protected void YYAbort() { throw new AbortException(); }
        protected void YYError() { throw new ErrorException(); }

        protected bool YYRecovering { get { return recovering; } }

        protected void yyerrok() { recovering = false; }

        protected void yyclearin() { NextToken = 0; }

        /// <summary>
        /// The name of a nonterminal (given as a negative number) or of a terminal.
        /// </summary>
        protected string SymbolToString(int symbol)
        {
            if (symbol < 0)
                return nonTerminals[-symbol - 1];
            return TerminalToString(symbol);
        }

        protected static string CharToString(char input)
        {
            switch (input)
            {
                case '\a': return @"'\a'";
                case '\b': return @"'\b'";
                case '\f': return @"'\f'";
                case '\n': return @"'\n'";
                case '\r': return @"'\r'";
                case '\t': return @"'\t'";
                case '\v': return @"'\v'";
                case '\0': return @"'\0'";
                default: return string.Format(CultureInfo.InvariantCulture, "'{0}'", input);
            }
        }

        private class AcceptException : Exception { }
        private class AbortException : Exception { }
        private class ErrorException : Exception { }
    }

    /// <summary>
    /// A parser state: the action for each lookahead token (a positive number shifts to that
    /// state, a negative one reduces by that rule), the state to go to after each nonterminal,
    /// and the action for any other token (0 = syntax error).
    /// </summary>
    public class State
    {
        public int number;
        internal Dictionary<int, int> ParserTable;
        internal Dictionary<int, int> Goto;
        internal int defaultAction;

        public State(int[] actions, int[] goToList)
            : this(actions)
        {
            Goto = ToTable(goToList);
        }

        public State(int defaultAction)
        {
            this.defaultAction = defaultAction;
        }

        public State(int defaultAction, int[] goToList)
            : this(defaultAction)
        {
            Goto = ToTable(goToList);
        }

        public State(int[] actions)
        {
            ParserTable = ToTable(actions);
        }

        private static Dictionary<int, int> ToTable(int[] pairs)
        {
            Dictionary<int, int> table = new Dictionary<int, int>(pairs.Length / 2);
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                table[pairs[i]] = pairs[i + 1];
            return table;
        }
    }

    /// <summary>
    /// A grammar rule: its left hand side nonterminal and the symbols of its right hand side.
    /// </summary>
    public class Rule
    {
        internal int LeftHandSide;
        internal int[] RightHandSide;

        public Rule(int left, int[] right)
        {
            LeftHandSide = left;
            RightHandSide = right;
        }
    }

    /// <summary>
    /// A stack that can also be read by index from the bottom, as the actions read $1..$n.
    /// </summary>
    public class PushdownPrefixState<T>
    {
        private T[] array = new T[8];
        private int tos;

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= tos)
                    throw new ArgumentOutOfRangeException("index");
                return array[index];
            }
        }

        public int Depth
        {
            get { return tos; }
        }

        public void Push(T value)
        {
            if (tos >= array.Length)
                Array.Resize(ref array, array.Length * 2);
            array[tos++] = value;
        }

        public T Pop()
        {
            T rslt = array[--tos];
            array[tos] = default(T);
            return rslt;
        }

        public T TopElement()
        {
            return array[tos - 1];
        }

        public bool IsEmpty()
        {
            return tos == 0;
        }

        internal void Clear()
        {
            Array.Clear(array, 0, tos);
            tos = 0;
        }
    }
}
