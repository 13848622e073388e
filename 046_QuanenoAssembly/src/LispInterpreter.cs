/*
 * A small Lisp-style interpreter. LispSyntaxLexer splits text into tokens, and LispInterpreter
 * builds LispSExpr trees from them and evaluates each top-level form in turn. A list form is
 * evaluated by looking up its head identifier in the function table. The whole list, head
 * included, is handed to a LispFunc, which decides whether and when to evaluate its arguments.
 * Truth follows the nil convention: null is false and any other value, usually the integer 1, is
 * true. Symbols resolve to nil, t and :keywords first, then to values stored with set, then
 * through the caller's ILispCallbackApi, which also receives every error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Assembly
{
    /// <summary>
    /// Drops errors and resolves every unknown symbol to null, so such symbols read as nil.
    /// </summary>
    internal class LispCallbackApiEmpty : ILispCallbackApi
    {
        public void ErrorMessage(int line, string fmt, params object[] objs)
        {
            return;
        }

        public object EvalSymbol(int line, string name)
        {
            return null;
        }
    }

    internal class LispAndFunc : LispFunc
    {
        /// <summary>
        /// Evaluates arguments left to right and stops at the first null; the result is the last
        /// value evaluated. For example, (and 1 2) gives 2, (and 1 nil 3) gives null without
        /// evaluating 3, and (and) gives null.
        /// </summary>
        public override object Eval(LispInterpreter me, int line, List<LispSExpr> list)
        {
            object ret = null;
            for (int i = 1; i < list.Count; i++)
            {
                ret = list[i].Eval(me);
                if (ret == null)
                    break;
            }

            return ret;
        }
    }

    internal abstract class LispFunc
    {
        /// <summary>
        /// list holds the whole form, so list[0] is the function name and arguments start at index
        /// 1. line is the head identifier's line, used for error reports.
        /// </summary>
        public abstract object Eval(LispInterpreter me, int line, List<LispSExpr> list);

    }

    /// <summary>
    /// Base for functions whose arguments are all evaluated before the call, split into positional
    /// values and :keyword values.
    /// </summary>
    internal abstract class LispFuncEvalAllArg : LispFunc
    {
        protected abstract object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs);

        public override object Eval(LispInterpreter me, int line, List<LispSExpr> list)
        {
            string namedArg = null;
            var args = new SortedList<string, object>();
            var noNameArgs = new List<object>();
            for (int i = 1; i < list.Count; i++)
            {
                var elem = list[i];
                // A keyword takes no value itself; it names the slot for the values that follow
                // it. namedArg is never reset, so every later value goes to that key and the last
                // one wins: (f 1 :a 2 3) gives positional [1] and :a = 3.
                if (elem is LispNamedArgExpr)
                {
                    // Keys keep their leading colon, because a LispNamedArgExpr evaluates to its
                    // raw token text.
                    namedArg = elem.Eval(me) as string;
                }
                else
                {
                    var ret = elem.Eval(me);
                    if (namedArg != null)
                    {
                        args[namedArg] = ret;
                    }
                    else
                    {
                        noNameArgs.Add(ret);
                    }
                }
            }
            return EvalWithArg(me, line, noNameArgs, args);
        }
    }

    internal class LispIfFunc : LispFunc
    {
        public override object Eval(LispInterpreter me, int line, List<LispSExpr> list)
        {
            // Needs a condition and a then-form; (if c) reports an error and yields null.
            if (list.Count < 3)
            {
                return me.Error(line, "'if' need 2 argument, condition and true-expr. (3rd argument is else-expr)");
            }
            object cond = list[1].Eval(me);
            if (cond != null)
            {
                return list[2].Eval(me);
            }
            else
            {
                object ret = null;
                // Every form after the then-form is an else-form. They run in order and the last
                // value is returned, or null if there are none.
                for (int i = 3; i < list.Count; i++)
                {
                    ret = list[i].Eval(me);
                }
                return ret;
            }

        }
    }

    internal class LispNotFunc : LispFunc
    {
        public override object Eval(LispInterpreter me, int line, List<LispSExpr> list)
        {
            if (list.Count != 2)
            {
                return me.Error(line, "'not' need 1 argument.");
            }
            // Returns 1 for a null argument and null otherwise, so (not 0) is null because 0 is
            // not null.
            if (list[1].Eval(me) == null)
                return 1;

            return null;
        }
    }

    internal class LispOrFunc : LispFunc
    {
        public override object Eval(LispInterpreter me, int line, List<LispSExpr> list)
        {
            // Returns the first non-null value without evaluating the rest; (or) and all-null
            // arguments give null.
            for (int i = 1; i < list.Count; i++)
            {
                var ret = list[i].Eval(me);
                if (ret != null)
                    return ret;
            }
            return null;
        }
    }

    internal class LispPrognFunc : LispFunc
    {
        public override object Eval(LispInterpreter me, int line, List<LispSExpr> list)
        {
            // Runs all forms and returns the last value, or null for (progn).
            object ret = null;
            for (int i = 1; i < list.Count; i++)
            {
                ret = list[i].Eval(me);
            }
            return ret;

        }
    }

    internal class LispSetFunc : LispFunc
    {
        public override object Eval(LispInterpreter me, int line, List<LispSExpr> list)
        {
            if (list.Count != 3)
            {
                return me.Error(line, "'set' need 2 argument.");
            }
            // The target must be a bare identifier and is not evaluated: (set x 5) stores 5 under
            // x.
            var varExpr = list[1] as LispIdExpr;
            if (varExpr == null)
            {
                return me.Error(line, "first argument of 'set' must be a ID");
            }
            var value = list[2].Eval(me);

            // Storing null still creates the entry, so a later read of x returns null from here
            // instead of asking the callback. nil and t are checked before stored symbols, so
            // setting them changes nothing that is read.
            me.AddSymbol(varExpr.name, value);

            return value;
        }
    }

    internal class LispWhenFunc : LispFunc
    {
        public override object Eval(LispInterpreter me, int line, List<LispSExpr> list)
        {
            if (list.Count < 3)
            {
                return me.Error(line, "'when' need at least 2 argument, condition and expr-body");
            }
            object cond = list[1].Eval(me);
            // Unlike if, every form after the condition is body. A null condition skips all of
            // them and yields null.
            if (cond != null)
            {
                object result = null;
                for (int i = 2; i < list.Count; i++)
                {
                    result = list[i].Eval(me);
                }
                return result;
            }
            else
            {
                return null;
            }

        }
    }

    /// <summary>
    /// Binary integer operator. Comparisons give 1 or null; + and - give the int result.
    /// </summary>
    internal class LispFuncMath : LispFuncEvalAllArg
    {
        private readonly string op;
        public LispFuncMath(string op)
        {
            this.op = op;
        }

        protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs)
        {
            // Exactly two positional arguments are required; keyword arguments are evaluated but
            // ignored.
            if (noNameArgList.Count != 2)
            {
                me.Error(line, "{0} need 2 operand");
                return null;
            }
            var a = noNameArgList[0];
            var b = noNameArgList[1];
            // Both operands must be boxed ints; a string or null operand reports an error and
            // yields null.
            if ((a is int) && (b is int))
            {
                int ia = (int)a;
                int ib = (int)b;
                if (op == "=")
                {
                    return ia == ib ? (object)1 : (object)null;
                }
                else if (op == "<")
                {
                    return ia < ib ? (object)1 : (object)null;
                }
                else if (op == "<=")
                {
                    return ia <= ib ? (object)1 : (object)null;
                }
                else if (op == ">")
                {
                    return ia > ib ? (object)1 : (object)null;
                }
                else if (op == ">=")
                {
                    return ia >= ib ? (object)1 : (object)null;
                }
                else if (op == "+")
                {
                    return ia + ib;
                }
                else if (op == "-")
                {
                    return ia - ib;
                }
            }
            else
            {
                me.Error(line, "compare can work with int only");
            }
            // Reached for non-int operands and for an op string not handled above.
            return null;
        }
    }

    internal class LispInterpreter
    {
        private readonly ILispCallbackApi callback;

        private readonly SortedDictionary<string, LispFunc> functionMap = new SortedDictionary<string, LispFunc>();
        private readonly Dictionary<string, object> mySymbol = new Dictionary<string, object>();
        public LispInterpreter(ILispCallbackApi callback)
        {
            this.callback = callback;
            functionMap.Add("set", new LispSetFunc());
            functionMap.Add("and", new LispAndFunc());
            functionMap.Add("or", new LispOrFunc());
            functionMap.Add("not", new LispNotFunc());
            functionMap.Add("if", new LispIfFunc());
            functionMap.Add("progn", new LispPrognFunc());
            functionMap.Add("when", new LispWhenFunc());
            functionMap.Add("=", new LispFuncMath("="));
            functionMap.Add(">", new LispFuncMath(">"));
            functionMap.Add("<", new LispFuncMath("<"));
            functionMap.Add(">=", new LispFuncMath(">="));
            functionMap.Add("<=", new LispFuncMath("<="));
            functionMap.Add("+", new LispFuncMath("+"));
            functionMap.Add("-", new LispFuncMath("-"));
        }

        /// <summary>
        /// Uses Add, so a name already present, built-in or not, makes this throw ArgumentException
        /// instead of replacing the function.
        /// </summary>
        public void AddFunction(string name, LispFunc func)
        {
            functionMap.Add(name, func);
        }

        public void AddSymbol(string key, object value)
        {
            mySymbol[key] = value;
        }

        /// <summary>
        /// Returns null so a function can report an error and produce its nil result in one
        /// statement, as in return me.Error(...).
        /// </summary>
        public object Error(int line, string fmt, params object[] args)
        {
            callback.ErrorMessage(line, fmt, args);
            return null;
        }


        /// <summary>
        /// Evaluates each top-level form in order and returns the last value; empty text gives
        /// null. Values stored by set in earlier forms are visible to later ones.
        /// </summary>
        public object Eval(string text)
        {
            using (var reader = new StringReader(text))
            {
                var lexer = new LispSyntaxLexer(reader);

                object ret = null;
                while (lexer.Peek().Length > 0)
                {
                    var expr = CreateExpr(lexer);
                    // A null form means the input ended inside an open list; that error was
                    // already reported.
                    if (expr == null)
                        break;
                    ret = EvalExpr(expr);
                }
                return ret;
            }
        }

        public object EvalFunc(int line, string command, List<LispSExpr> list)
        {
            LispFunc func;
            if (!functionMap.TryGetValue(command, out func))
            {
                Error(line, "unknown function '{0}'", command);
                return null;
            }
            return func.Eval(this, line, list);
        }

        public object EvalSymbol(int line, string name)
        {
            // A keyword needs a leading ':' plus at least one more character, and it evaluates to
            // its own text.
            if (name == "nil")
                return null;
            else if (name == "t")
                return 1;
            else if (name.Length > 1 && name[0] == ':')
                return name;
            object ret;
            if (mySymbol.TryGetValue(name, out ret))
            {
                return ret;
            }
            return callback.EvalSymbol(line, name);

        }


        private LispSExpr CreateExpr(LispSyntaxLexer lexer)
        {
            string tok;
            // Next returns an empty string only at end of input, so this body returns on its first
            // pass, and null means no tokens are left.
            while ((tok = lexer.Next()) != "")
            {
                if (tok == "(")
                {
                    return CreateList(lexer);
                }
                else if (char.IsDigit(tok[0]))
                {
                    return new LispNumberExpr(StringUtils.ParseInteger(tok));
                }
                else if (tok[0] == '"')
                {
                    // Drops the surrounding quotes; escapes were already resolved by the lexer.
                    return new LispStringExpr(tok.Substring(1, tok.Length - 2));
                }
                else if (tok[0] == ':')
                {
                    return new LispNamedArgExpr(tok);
                }
                else
                {
                    return new LispIdExpr(tok, lexer.Line);
                }

            }
            return null;
        }

        private LispSExpr CreateList(LispSyntaxLexer lexer)
        {
            var ret = new LispListExpr();
            while (true)
            {
                var tok = lexer.Peek();
                // The closing ')' is only peeked here; the Next call after the loop consumes it.
                if (tok == ")")
                    break;
                if (tok.Length == 0)
                    break;
                var expr = CreateExpr(lexer);
                ret.List.Add(expr);
            }
            var name = lexer.Next();
            // Reaching end of input before ')' reports the error and discards the whole list.
            if (name != ")")
            {
                Error(lexer.Line, "expect ')'");
                return null;
            }
            return ret;
        }

        private object EvalExpr(LispSExpr expr)
        {
            return expr.Eval(this);
        }
    }

    internal abstract class LispSExpr
    {
        public abstract object Eval(LispInterpreter me);
    }

    internal class LispNamedArgExpr : LispStringExpr
    {
        public LispNamedArgExpr(string text)
            : base(text)
        {
        }
    }

    internal class LispIdExpr : LispSExpr
    {
        public readonly int line;
        public readonly string name;

        public LispIdExpr(string name, int line)
        {
            this.name = name;
            this.line = line;
        }

        public override object Eval(LispInterpreter me)
        {
            return me.EvalSymbol(line, name); ;
        }
    }

    internal class LispListExpr : LispSExpr
    {
        public readonly List<LispSExpr> List = new List<LispSExpr>();
        public override object Eval(LispInterpreter me)
        {
            // The head must be an identifier. An empty list, or one headed by a number, string or
            // nested list, evaluates to null without evaluating anything.
            if (List.Count > 0)
            {
                var id = List[0] as LispIdExpr;
                if (id != null)
                {
                    return me.EvalFunc(id.line, id.name, List);
                }
            }
            return null;

        }
    }

    internal class LispNumberExpr : LispSExpr
    {
        private readonly int value;
        public LispNumberExpr(int value)
        {
            this.value = value;
        }
        public override object Eval(LispInterpreter me)
        {
            return value;
        }
    }

    internal class LispStringExpr : LispSExpr
    {
        private readonly string text;

        public LispStringExpr(string text)
        {
            this.text = text;
        }

        public override object Eval(LispInterpreter me)
        {
            return text;
        }
    }

    /// <summary>
    /// Tokens are '(' and ')', whole strings with their quotes kept, and runs of other characters
    /// ended by a paren, quote, space, CR or LF. End of input is the empty string. Tabs are not
    /// separators.
    /// </summary>
    internal class LispSyntaxLexer
    {
        private readonly TextReader reader;
        /// <summary>
        /// Counts LF characters consumed so far, starting at 1.
        /// </summary>
        public int Line = 1;
        /// <summary>
        /// Token read ahead by Peek and handed back by the next Next call.
        /// </summary>
        private string savedToken;

        public LispSyntaxLexer(TextReader reader)
        {
            this.reader = reader;
        }

        public string Next()
        {
            int c1;
            string ret = null;
            string stack = "";
            if (savedToken != null)
            {
                ret = savedToken;
                savedToken = null;
                return ret;
            }
            while ((c1 = reader.Peek()) != -1)
            {
                switch (c1)
                {
                    case '(':
                    case ')':
                        {
                            // A paren that ends a pending token is left unread, so it comes back
                            // as its own token on the next call.
                            if (stack.Length > 0)
                            {
                                ret = stack;
                            }
                            else
                            {
                                ret = new string((char)c1, 1);
                                reader.Read();
                            }
                            break;
                        }

                    case '\r':
                    case '\n':
                    case ' ':
                        {
                            if (c1 == '\n')
                            {
                                Line++;
                            }
                            if (stack.Length > 0)
                            {
                                ret = stack;
                            }
                            reader.Read();
                            break;
                        }
                    case '"':
                        {
                            if (stack.Length > 0)
                            {
                                ret = stack;
                            }
                            else
                            {
                                return EnterString(reader);
                            }
                            break;
                        }
                    default:
                        {
                            if (stack == "(" || stack == ")")
                            {
                                ret = stack;
                            }
                            else
                            {
                                stack += ((char)c1).ToString();
                                reader.Read();
                            }
                            break;
                        }
                }
                if (ret != null)
                {
                    return ret;
                }
            }
            // At end of input, returns the pending token, or the empty string if there is none.
            return stack;
        }

        /// <summary>
        /// Reads a string literal from its opening quote through the closing quote, keeping both.
        /// \n becomes a newline, and a backslash before any other character keeps that character,
        /// so \" yields a quote without ending the string.
        /// </summary>
        private string EnterString(TextReader reader)
        {
            var sb = new StringBuilder();
            int ch = reader.Read();
            sb.Append((char)ch);
            bool escape = false;
            while ((ch = reader.Read()) != -1)
            {
                if (escape)
                {
                    if (ch == 'n')
                    {
                        sb.Append('\n');
                    }
                    else
                    {
                        sb.Append((char)ch);
                    }
                    escape = false;
                }
                else if (ch == '\\')
                {
                    escape = true;
                }
                else
                {
                    if (ch == '"')
                    {
                        sb.Append((char)ch);
                        break;
                    }
                    sb.Append((char)ch);
                }

            }
            return sb.ToString();
        }

        /// <summary>
        /// Caches one token so CreateList can look at ')' or the end of input without consuming it.
        /// </summary>
        public string Peek()
        {
            if (savedToken == null)
            {
                savedToken = Next();
            }
            return savedToken;
        }
    }
}
