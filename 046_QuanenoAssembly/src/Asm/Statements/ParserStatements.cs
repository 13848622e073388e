/*
 * Turns parsed assembler directives and labels into objects whose Process method receives the
 * shared StateStack and assembling context. Most statements first check whether a macro definition
 * is being recorded. If so, they write a bare listing line and append themselves to that macro's
 * body instead of acting. Otherwise they evaluate their expressions, call services fetched from
 * context.ServiceProvider, emit data or symbols through the instruction processor or binary file
 * generator, and list the result at the program counter saved before emitting. Problems are
 * reported by casting the context to IErrorCollect, so assembly continues. Some statements hand
 * off to others, and macro expansion and includes push states onto the stack that later statements
 * pop.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.NY45.Exceptions;
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.Statements
{
    /// <summary>
    /// .byte [value, [value,...]]
    /// .dinst [value, [value,...]]
    /// </summary>
    internal abstract class DataByteStatement : AbstractStatement
    {
        /// <summary>
        /// Stores the caller's list itself, not a copy, so later changes to that list are seen by
        /// Process.
        /// </summary>
        protected DataByteStatement(ISrcLoc location, IList<IExpression> expressions)
            : base(location)
        {
            Exprs = expressions;
        }

        public IList<IExpression> Exprs { get; set; }
        protected abstract string GetCommandString();

        /// <summary>
        /// Unlike the word directive, this never consults stack.CanProcessStatement; outside a
        /// macro definition the bytes are always handed to the instruction processor.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                context.ListingWriter.Write(Location);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            // The address is read before AddBytes so the listing line shows where the data begins,
            // not the address after it.
            var saveCurrentPc = context.GetCurrentPc();
            var listingData = context.InstructionProcessor.AddBytes(Location, Exprs.ToArray());
            // A null result from the processor ends the statement without a listing line.
            if (listingData == null)
            {
                return;
            }
            context.ListingWriter.Write(saveCurrentPc, Location, listingData);
        }
    }

    /// <summary>
    /// .word [value, [value,...]]
    /// .dword value
    /// .dinst value
    /// .param value
    /// </summary>
    internal abstract class DataWordStatement : AbstractStatement
    {
        public DataWordStatement(ISrcLoc location, IExpression expr)
            : base(location)
        {
            // A single expression is wrapped in a one-element array so Process handles every form
            // the same way.
            Exprs = new[] {expr};
        }

        public DataWordStatement(ISrcLoc location, IList<IExpression> expressions)
            : base(location)
        {
            // ToArray copies the list, so later changes to the caller's list do not reach this
            // statement.
            Exprs = expressions.ToArray();
        }

        public DataWordStatement(ISrcLoc srcLoc, ExprListNode expressions)
            : base(srcLoc)
        {
            Exprs = expressions.ExprList.ToArray();
        }

        public IExpression[] Exprs { get; set; }

        protected abstract string GetCommandString();

        /// <summary>
        /// Emits words only when the stack allows statements to be processed; otherwise the
        /// directive is silently skipped with no listing line.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                context.ListingWriter.Write(Location);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            if (!stack.CanProcessStatement)
            {
                return;
            }

            // Captured before AddWords so the listing shows the starting address of the emitted
            // words.
            var saveCurrentPc = context.GetCurrentPc();
            var listingData = context.InstructionProcessor.AddWords(Location, Exprs);
            if (listingData == null)
            {
                return;
            }
            context.ListingWriter.Write(saveCurrentPc, Location, listingData);

            // The optional IResetVectorRelocMod service sees the same location and expressions,
            // but only after data was emitted and listed; when the service is not registered this
            // step is skipped.
            var resetVectorReloc = context.ServiceProvider.GetService<IResetVectorRelocMod>();
            if (resetVectorReloc != null)
            {
                resetVectorReloc.AddDataWordHook(Location, Exprs);
            }
        }
    }

    /// <summary>
    /// .file filename
    /// </summary>
    internal class DebugFileStatement : AbstractStatement
    {
        private readonly string file_name;

        public DebugFileStatement(ISrcLoc location, string file_name)
            : base(location)
        {
            this.file_name = file_name;
        }

        /// <summary>
        /// Runs the same way during a macro definition: the file name is locked at once and nothing
        /// is recorded into the macro body.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            var debugLine = context.ServiceProvider.GetService<IDebugLineService>();
            debugLine.LockFileName(file_name);

            context.ListingWriter.Write(Location);
        }
    }

    /// <summary>
    /// .F5F5F5 symb=val[,symb=val[,...]]
    /// </summary>
    internal class DebugInfoStatement : AbstractStatement
    {
        private string text;

        public DebugInfoStatement(ISrcLoc location, string text)
            : base(location)
        {
            this.text = text;
        }

        /// <summary>
        /// Trimmed text is stored back into the field before IDebugInfoService parses it; no
        /// listing line is written for this directive.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            var dbgInfo = context.ServiceProvider.GetService<IDebugInfoService>();
            text = text.Trim();
            dbgInfo.ParseText(text);
        }
    }

    /// <summary>
    /// .line number [,"filename"]
    /// </summary>
    internal class DebugLineStatement : AbstractStatement
    {
        private readonly int line_number;
        private readonly string _filename;

        public DebugLineStatement(ISrcLoc location, int line_number, string filename)
            : base(location)
        {
            this.line_number = line_number;
            _filename = filename;
        }

        /// <summary>
        /// The file name is optional; when it is null only the line number is locked, leaving
        /// whatever file name was locked before. When present, the file name is locked before the
        /// line number.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            var debugLine = context.ServiceProvider.GetService<IDebugLineService>();
            if (_filename != null)
            {
                debugLine.LockFileName(_filename);
            }
            debugLine.LockLineNumber(context.ServiceProvider, line_number);

            context.ListingWriter.Write(Location);
        }
    }

    /// <summary>
    /// label:
    /// </summary>
    internal class DefineLabelStatement : AbstractStatement
    {
        private readonly string _label;

        public DefineLabelStatement(ISrcLoc location, string label)
            : base(location)
        {
            _label = label;
        }

        /// <summary>
        /// Sealed so every label variant follows the same order: hooks, serial number, symbol
        /// resolution, then creation or update of the symbol.
        /// </summary>
        public sealed override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                context.ListingWriter.Write(Location);
                return;
            }
            if (!stack.CanProcessStatement)
            {
                return;
            }

            // IAddLabelHook is optional; LabelAddingHook runs before resolution, and
            // LabelAddedHook runs after an existing symbol was handled or a new one added, but not
            // when CreateSymbol returns null.
            var lblHook = context.ServiceProvider.GetService<IAddLabelHook>();
            if (lblHook != null)
            {
                lblHook.LabelAddingHook(_label);
            }

            // The serial number is increased for every label that reaches this point, including
            // labels that later turn out to be duplicates.
            var ccLabel = context.ServiceProvider.GetService<ICheapLocalLabelService>();
            if (ccLabel != null)
            {
                ccLabel.IncreaseSerialNumber();
            }

            var labelToBeAdd = _label;
            var sym = stack.FindSymbol(_label);
            // A MacroParameterFail is an argument that did not evaluate as a number; its SymName
            // becomes the name of a brand-new label. A MacroParameter instead redirects to
            // ExtSymbol, the symbol its argument named. When ExtSymbol is null, a new label is
            // created under the parameter's own name.
            if (sym is MacroParameterFail)
            {
                labelToBeAdd = ExtractMacroArgString((MacroParameterFail)sym, context);
                sym = null;
            }
            else if (sym is MacroParameter)
            {
                sym = ((MacroParameter)sym).ExtSymbol;
            }

            // Any existing symbol, whether found directly or through a macro parameter, is updated
            // by ProcessOldSymbol instead of being created again.
            if (sym != null)
            {
                ProcessOldSymbol(context, sym);
                if (lblHook != null)
                {
                    lblHook.LabelAddedHook(Location, _label);
                }
                return;
            }

            var addr = context.GetCurrentPc() ;
            // CreateSymbol may return null, in which case only a bare listing line is written and
            // nothing is registered.
            var symbol = CreateSymbol(labelToBeAdd, addr, context.BinfileGenerator.GetSectionIndex(), context);
            if (symbol == null)
            {
                context.ListingWriter.Write(Location);
                return;
            }

            var symbolService = context.ServiceProvider.GetService<ISymbolService>();
            symbolService.AddSymbol(Location, symbol);


            // New labels are entered twice: in the symbol service for lookups and in the binary
            // file generator as a local untyped symbol.
            context.BinfileGenerator.AddSymbol(symbol.Name, SymbolBind.Local, ElfSymbolType.NOTYPE);
            WriteListing(context, addr);

            if (lblHook != null)
            {
                lblHook.LabelAddedHook(Location, _label);
            }
        }

        /// <summary>
        /// Default label lives in the section that is current when the label is met, at the current
        /// program counter.
        /// </summary>
        protected virtual ISymbol CreateSymbol(string name, IAddress addr, int sectionIndex
            , IAssemblingContext context)
        {
            return new Label(Location, name, addr, sectionIndex);
        }

        /// <summary>
        /// Handles a name that already exists. An extern label is moved to the current location in
        /// the binary file and its address is set. An already defined symbol gives E11005 at both
        /// definitions. Any other symbol is marked defined; if it is a Label whose ROM address
        /// differs from the current one, E00127 is reported first. For example, a label entered at
        /// ROM 0x100 but met at 0x104 reports E00127 and is still marked defined.
        /// </summary>
        protected virtual void ProcessOldSymbol(IAssemblingContext context, ISymbol oldSymbol)
        {
            var addr = context.GetCurrentPc();
            var eLabel = oldSymbol as ExternLabel;
            if (eLabel != null)
            {
                ModifyExternLabel(context, oldSymbol);
                eLabel.SetAddress(addr);
            }
            else if (oldSymbol.IsDefined)
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E11005, _label);
                ((IErrorCollect)context).AddMessage(oldSymbol.DefineLocation, MessageCode.E11005, _label);
                WriteListing(context, addr);
            }
            else
            {
                var label = oldSymbol as Label;
                if (label != null)
                {
                    if (context.GetCurrentPc().RomAddress != label.Address.RomAddress)
                    {
                        ((IErrorCollect)context).AddMessage(Location, MessageCode.E00127);
                    }
                }
                WriteListing(context, addr);
                oldSymbol.IsDefined = true;
            }
        }

        /// <summary>
        /// NullListingData lists the label's address with no emitted data.
        /// </summary>
        protected virtual void WriteListing(IAssemblingContext context, IAddress currentAddress)
        {
            var listingData = new NullListingData();
            context.ListingWriter.Write(currentAddress, Location, listingData);
        }

        /// <summary>
        /// An empty or null SymName reports E11234 and returns an empty string, which the caller
        /// then uses as the label name.
        /// </summary>
        private string ExtractMacroArgString(MacroParameterFail arg, IAssemblingContext context)
        {
            var argstr = arg.SymName;
            if (string.IsNullOrEmpty(argstr))
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E11234);
                return "";
            }

            return argstr;
        }

        /// <summary>
        /// The generator moves the existing symbol to the current location before the listing line
        /// is written at that same address.
        /// </summary>
        private void ModifyExternLabel(IAssemblingContext context, ISymbol oldSymbol)
        {
            var listingData = new NullListingData();
            context.BinfileGenerator.ModifySymbolToCurrentLocation(oldSymbol.Name);
            context.ListingWriter.Write(context.GetCurrentPc(), Location, listingData);
        }

    }

    /// <summary>
    /// label + str_expr + ":"
    /// </summary>
    internal class DefineLabelStringStatement : AbstractStatement
    {
        private readonly IExpression _expr;

        public DefineLabelStringStatement(ISrcLoc location, IExpression expr)
            : base(location)
        {
            _expr = expr;
        }

        /// <summary>
        /// The computed string is turned into a new DefineLabelStatement at the same location, so
        /// hooks, duplicate checks, macro parameter handling and the processing check all apply to
        /// the computed name. For example, an expression yielding "loop1" defines loop1 at the
        /// current program counter.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                _expr.ToListingString();
                context.ListingWriter.Write(Location);
                return;
            }

            // If the expression cannot be evaluated as a string, the evaluator's own message code
            // and arguments are reported and no label is defined.
            var evalResult = _expr.EvalAsString(context);
            if (!evalResult.EvalOk)
            {
                ((IErrorCollect)context).AddMessage(Location, evalResult.Message.Code, evalResult.Message.Args);

                _expr.ToListingString();
                context.ListingWriter.Write(Location);
                return;
            }

            var strResult = evalResult.ResultAsString;
            new DefineLabelStatement(Location, strResult).Process(stack, context);
        }
    }

    /// <summary>
    /// name .define value|string
    /// </summary>
    internal class DefineStringSymbolStatement : AbstractStatement
    {
        private const string CommandString = ".define ";
        private readonly string _defineStr;
        private readonly string _name;

        /// <summary>
        /// Removes the first three tokens only when there are more than three, and does so in the
        /// caller's list. It then concatenates the rest with no separators and strips CR and LF.
        /// For example, tokens a, b, c, 1, +, 2 and a newline give "1+2"; three or fewer tokens are
        /// all kept and joined.
        /// </summary>
        public DefineStringSymbolStatement(ISrcLoc location, string name, List<string> processingToken)
            : base(location)
        {
            _name = name;

            if (processingToken.Count > 3)
            {
                processingToken.RemoveRange(0, 3);
            }

            var strBuilder = new StringBuilder();
            foreach (var token in processingToken)
            {
                strBuilder.Append(token);
            }
            _defineStr = strBuilder.ToString();
            _defineStr = _defineStr.Replace("\r", "");
            _defineStr = _defineStr.Replace("\n", "");
        }

        /// <summary>
        /// Used when the string is already known, such as the listing text of an expression that
        /// failed numeric evaluation.
        /// </summary>
        public DefineStringSymbolStatement(ISrcLoc location, string name, string str)
            : base(location)
        {
            _name = name;
            _defineStr = str;
        }

        /// <summary>
        /// The listing line is written before the lookup, so a rejected redefinition is still
        /// listed.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                context.ListingWriter.Write(Location);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            var symbolService = context.ServiceProvider.GetService<ISymbolService>();
            context.ListingWriter.Write(Location);

            ISymbol oldsym;
            // Any existing symbol of that name blocks the definition; both locations get E00058
            // and the old symbol is left unchanged.
            if (symbolService.TryLookupSymbol(context.ServiceProvider, _name, out oldsym))
            {
                ErrorOnModifySymbol(context, oldsym);
                return;
            }

            var symbol = new DefineStringSymbol(Location, _name)
                             {
                                 DefineString = _defineStr
                             };
            symbolService.AddSymbol(Location, symbol);
        }

        private void ErrorOnModifySymbol(IAssemblingContext context, ISymbol oldsym)
        {
            var errMsg = (IErrorCollect)context;
            errMsg.AddMessage(Location, MessageCode.E00058);
            errMsg.AddMessage(oldsym.DefineLocation, MessageCode.E00058);
        }
    }

    /// <summary>
    /// name .equ value
    /// name .set value
    /// name .define value
    /// </summary>
    internal abstract class DefineSymbolStatement : AbstractStatement
    {
        private readonly IExpression _expr;
        private readonly string _name;

        protected DefineSymbolStatement(ISrcLoc location, string name, IExpression expr)
            : base(location)
        {
            _name = name;
            _expr = expr;
        }

        protected DefineSymbolStatement(ISrcLoc srcLoc, IToken name, IExpression expr)
            : base(srcLoc)
        {
            _name = name.Text;
            _expr = expr;
        }

        /// <summary>
        /// Writes the listing line for the definition. This class calls it before recording into a
        /// macro and before the string fallback, but not on the numeric path.
        /// </summary>
        protected abstract void PrintList(IListingWriter w, string name, IExpression expr);

        /// <summary>
        /// Numeric evaluation is only a test here, and its result is discarded. If it fails, the
        /// definition becomes a string symbol whose text is the expression's listing form; if it
        /// succeeds, the expression itself is passed on for assignment.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                PrintList(context.ListingWriter, _name, _expr);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }
            if (!_expr.EvalAsNumber(context).EvalOk)
            {
                PrintList(context.ListingWriter, _name, _expr);
                new DefineStringSymbolStatement(Location, _name, _expr.ToListingString()).Process(stack, context);
                return;
            }

            ProcessAssignStatement(stack, context);
        }

        /// <summary>
        /// Virtual so subclasses can change how a numeric value is bound; the default hands the
        /// same name and expression to AssignStatement.
        /// </summary>
        protected virtual void ProcessAssignStatement(StateStack stateStack, IAssemblingContext context)
        {
            new AssignStatement(Location, _name, _expr).Process(stateStack, context);
        }
    }

    /// <summary>
    /// .endif
    /// </summary>
    internal abstract class EndIfStatement : AbstractStatement
    {
        /// <summary>
        /// Set once this object has been recorded into a macro body and never cleared, so later
        /// processing of the same object skips the EndIfFalse call.
        /// </summary>
        private bool _inMacro;

        protected EndIfStatement(ISrcLoc location)
            : base(location)
        {
        }

        /// <summary>
        /// Always reports true; Process itself deals with a stack that does not allow statements,
        /// because it must still close the conditional state.
        /// </summary>
        public override bool ForceProcess
        {
            get { return true; }
        }

        protected abstract string GetCommandString();

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                _inMacro = true;
                context.ListingWriter.Write(Location);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }
            // Called only when statements are currently suppressed and this object was never
            // recorded into a macro.
            if (!stack.CanProcessStatement && !_inMacro)
            {
                context.EndIfFalse();
            }

            // Only a conditional state on top of the stack is popped; otherwise E00075 is reported
            // and the stack is left unchanged.
            if (!(stack.CurrentState is IConditionalState))
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E00075);
            }
            else
            {
                stack.PopState();
            }
            // Checked after the pop, so the enclosing state decides whether the line is listed;
            // the FullList setting forces it either way.
            if (stack.CanProcessStatement || context.Config.FullList)
            {
                context.ListingWriter.Write(Location);
            }
        }
    }

    /// <summary>
    /// .endm
    /// </summary>
    internal abstract class EndMacroStatement : AbstractStatement
    {
        protected EndMacroStatement(ISrcLoc location)
            : base(location)
        {
        }

        protected abstract string GetCommandString();

        /// <summary>
        /// The definition state is popped first, so when definitions are nested this .endm is added
        /// to the outer macro's body rather than the one just closed. The listing writer leaves
        /// macro-define mode only after the outermost definition has ended.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // An .endm with no open definition reports E00022 and is listed without touching the
            // stack.
            if (!stack.IsCurrentlyInMacroDefine)
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E00022);
                context.ListingWriter.Write(Location);
                return;
            }

            stack.PopState();
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
            }
            context.ListingWriter.Write(Location);
            if (!stack.IsCurrentlyInMacroDefine)
            {
                context.ListingWriter.LeaveMacroDefine();
            }
        }
    }

    /// <summary>
    /// .exitm
    /// </summary>
    internal abstract class ExitmStatement : AbstractStatement
    {
        protected ExitmStatement(ISrcLoc location)
            : base(location)
        {
        }

        protected abstract string GetCommandString();

        /// <summary>
        /// The line is listed in every case. While a definition is recorded, the directive is
        /// stored in the body unless the definition state is a loop state, which gives W20019
        /// instead. During execution, ExitmException unwinds out of Process to whichever caller
        /// catches it.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
            if (stack.IsCurrentlyInMacroDefine)
            {
                if (stack.CurrentMacroDefineState is AbstractLoopState)
                {
                    ((IErrorCollect)context).AddMessage(Location, MessageCode.W20019);

                }
                else
                {
                    stack.CurrentMacroDefineState.Macro.AddStatement(this);

                }
            }
            else
            {
                throw new ExitmException();
            }
        }
    }

    /// <summary>
    /// macro_label param1[[,param2][,param3]]
    /// </summary>
    internal class ExpandMacroStatement : AbstractStatement
    {
        /// <summary>
        /// Upper bound on the level of the current state, checked before a new expansion state is
        /// pushed.
        /// </summary>
        private const int MaxStateDepth = 256;
        private readonly Macro _macro;
        private readonly IExpression[] _parameters;

        public ExpandMacroStatement(ISrcLoc location, Macro macro, params IExpression[] parameters)
            : base(location)
        {
            _macro = macro;
            _parameters = parameters;
        }

        /// <summary>
        /// Process runs in a fixed order. It checks depth, whether the macro is defined and the
        /// argument count, then binds arguments by position, writes the listing and enters expand
        /// mode. It then pushes the expansion state and executes the macro. Afterwards, if some
        /// other state was left on top, its broken-state message is reported at that state's start
        /// location before the pop.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // The expansion state is built with the current state as its parent, before any check
            // can return early.
            var macroState = GetMacroExpansionState(Location, _macro, stack);
            // For example, a macro that keeps expanding itself stops with E00156 once the current
            // level exceeds 256.
            if (stack.CurrentState.Level > MaxStateDepth)
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E00156);
                return;
            }

            // The undefined-macro check is skipped when the PreScanMacro setting is on.
            if (!context.Config.PreScanMacro && !_macro.IsDefined)
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E11272);
                return;
            }

            // The counts must match exactly; a macro with two parameters called with three
            // arguments reports E11231 with "2" and "3".
            if (_parameters.Length != _macro.ParameterCount)
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E11231, _macro.ParameterCount.ToString(), _parameters.Length.ToString());
                return;
            }
            for (var i = 0; i < _parameters.Length; i++)
            {
                var paramName = _macro.GetParameterName(i);
                var expr = _parameters[i];
                SetMacroParam(paramName, expr, macroState, context);
            }

            context.ListingWriter.Write(Location);
            context.ListingWriter.EnterMacroExpand();
            context.BinfileGenerator.MacroEnter(Location, _macro.Name);
            stack.PushState(macroState);

            _macro.Execute(context);
            if (!(stack.CurrentState is MacroExpansionState))
            {
                var brokenMsgCode = stack.CurrentState.GetBrokenStateMessage();
                if (brokenMsgCode != MessageCode.NoError)
                {
                    ((IErrorCollect)context).AddMessage(stack.CurrentState.StartLocation, brokenMsgCode);
                }
            }
            stack.PopState();

            context.ListingWriter.LeaveMacroExpand();
            context.BinfileGenerator.MacroLeave();
        }

        /// <summary>
        /// Virtual factory so subclasses can supply their own expansion state.
        /// </summary>
        protected virtual MacroExpansionState GetMacroExpansionState(ISrcLoc srcLoc, Macro macro, StateStack stack)
        {
            return new MacroExpansionState(srcLoc, macro, stack.CurrentState);
        }

        /// <summary>
        /// Produces one of four parameter kinds. The shared null-parameter instance is matched by
        /// reference. A string expression that is not numeric keeps its text. Any other failed
        /// expression becomes a MacroParameterFail carrying the expression, its string result and
        /// the message. A numeric value becomes a MacroParameter, with extra links filled in below.
        /// </summary>
        private void SetMacroParam(string paramName, IExpression expr, MacroExpansionState state, IAssemblingContext context)
        {
            if (expr == NullMacroParameterExperssion.Instance)
            {
                state.AddParameter(NullMacroParameter.Instance);
                return;
            }
            var result = expr.EvalAsNumber(context);
            if (!result.EvalOk)
            {
                if (expr is StringExpression)
                {
                    var macroParam = new MacroParameter(expr.Location, paramName, expr.ToString());
                    state.AddParameter(macroParam);
                    return;
                }
                var strResult = result.ResultAsString;
                var macroParamFail = new MacroParameterFail(expr.Location, paramName, expr, strResult, result.Message);
                state.AddParameter(macroParamFail);
                return;
            }

            // The parameter is added before its extra fields are set; because the state holds the
            // same object, those later assignments are still seen during expansion.
            var macroParameter = new MacroParameter(expr.Location, paramName, result.ResultAsNumber);
            state.AddParameter(macroParameter);

            if (result.EvalSymbol != null)
            {
                // The as-casts leave LabelParam or OtherMacro null when the evaluated symbol is of
                // another type.
                macroParameter.LabelParam = result.EvalSymbol as Label;
                macroParameter.OtherMacro = result.EvalSymbol as Macro;
                macroParameter.OrigExpression = expr;
            }
            // Only a bare symbol name gets ExtSymbol, which DefineLabelStatement uses to redirect
            // a label defined under the parameter's name onto that symbol.
            var symexpr = expr as SymbolExpression;
            if (symexpr == null)
            {
                return;
            }

            ISymbol sym;
            if (context.ServiceProvider.GetService<ISymbolService>()
                .TryLookupSymbol(context.ServiceProvider, symexpr.Name, out sym))
            {
                macroParameter.ExtSymbol = sym;
            }
        }
    }

    /// <summary>
    /// .extern label1[[,label2][,label3]]
    /// .weak   label1[[,label2][,label3]]
    /// </summary>
    internal class ExternalSymbolStatement : AbstractStatement
    {
        private readonly List<string> _labels;
        private readonly bool _isWeak;

        public ExternalSymbolStatement(ISrcLoc location, bool isWeak, List<string> labels)
            : base(location)
        {
            _labels = labels;
            _isWeak = isWeak;
        }

        /// <summary>
        /// Copies the text of each identifier node in list order.
        /// </summary>
        public ExternalSymbolStatement(ISrcLoc srcLoc, bool isWeak, IdListNode labels)
            : base(srcLoc)
        {
            _labels = new List<string>();
            foreach (var id in labels.IdList)
            {
                _labels.Add(id.Text);
            }
            _isWeak = isWeak;
        }

        /// <summary>
        /// A NoLinker setting reports E11105 but does not stop the declarations. The listing line
        /// is written before the processing check, so skipped directives are still listed. Inside a
        /// macro definition W20010 is reported, but the symbols are still declared at once rather
        /// than recorded into the macro.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (context.Config.NoLinker)
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E11105);
            }

            GetArgText();
            context.ListingWriter.Write(Location);

            if (!stack.CanProcessStatement)
            {
                return;
            }

            if (stack.IsCurrentlyInMacroDefine)
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.W20010);
            }

            var seeker = context.ServiceProvider.GetService<ISymbolService>();
            foreach (var label in _labels)
            {
                // Only a name that already exists as something other than an extern gives an
                // error; either way that name is skipped and later names in the list are handled.
                if (stack.CheckSymbolExists(label))
                {
                    var existingSymbol = stack.FindSymbol(label);
                    if (!(existingSymbol is ExternLabel))
                    {
                        ((IErrorCollect)context).AddMessage(Location, MessageCode.E11235);
                    }
                    continue;
                }

                // New names become global symbols, or weak ones for the weak form, registered in
                // both the binary file generator and the symbol service.
                var symbol = CreateExternalSymbol(label);
                var symbind = SymbolBind.Global;

                if (_isWeak)
                    symbind = SymbolBind.Weak;

                context.BinfileGenerator.AddSymbol(symbol.Name, symbind, ElfSymbolType.NOTYPE);

                seeker.AddSymbol(Location, symbol);
            }
        }

        /// <summary>
        /// Prefixes each label with ", " and then drops the first two characters; labels a and b
        /// give "a, b", and an empty list gives an empty string.
        /// </summary>
        private string GetArgText()
        {
            var builder = new StringBuilder();
            foreach (var param in _labels)
            {
                builder.AppendFormat(", {0}", param);
            }
            if (builder.Length > 2)
            {
                return builder.ToString(2, builder.Length - 2);
            }
            return "";
        }

        protected virtual string GetCommandString()
        {
            return ".extern";
        }

        /// <summary>
        /// Virtual factory so subclasses can declare a different external symbol type.
        /// </summary>
        protected virtual ISymbol CreateExternalSymbol(string labelName)
        {
            return new ExternLabel(Location, labelName);
        }
    }

    /// <summary>
    /// .type label, [function|object]
    /// .func function_label
    /// .endfunc
    /// </summary>
    internal class GeneralStatement : AbstractStatement
    {
        private readonly string _command;
        private readonly IList<IExpression> _parameters;

        public GeneralStatement(ISrcLoc location, string command)
            : base(location)
        {
            _command = command;
            _parameters = new List<IExpression>();
        }

        public GeneralStatement(ISrcLoc location, string command, IList<IExpression> parameters)
            : base(location)
        {
            _command = command;
            _parameters = parameters;
        }

        /// <summary>
        /// A null expression leaves the parameter list empty rather than holding a null entry.
        /// </summary>
        public GeneralStatement(ISrcLoc location, IToken command, IExpression parameters = null)
            : base(location)
        {
            _command = command.Text;
            _parameters = new List<IExpression>();
            if (parameters != null)
            {
                _parameters.Add(parameters);
            }
        }

        public GeneralStatement(ISrcLoc location, IToken command, ExprListNode parameters)
            : base(location)
        {
            _command = command.Text;
            // Shares the node's list instead of copying it.
            _parameters = parameters.ExprList;
        }

        /// <summary>
        /// Sealed so every general directive is either recorded into a macro body or executed at
        /// once.
        /// </summary>
        public sealed override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                ProcessInMacro(stack, context);
            }
            else
            {
                ProcessNormal(context);
            }
        }

        private void ProcessInMacro(StateStack stack, IAssemblingContext context)
        {
            stack.CurrentMacroDefineState.Macro.AddStatement(this);
            context.ListingWriter.Write(Location);
        }

        /// <summary>
        /// Only AssemblingException is caught, turned into an error with its code and arguments
        /// plus a bare listing line; other exceptions propagate.
        /// </summary>
        private void ProcessNormal(IAssemblingContext context)
        {
            try
            {
                TryInstruction(context, _command, _parameters);
            }
            catch (AssemblingException aex)
            {
                ((IErrorCollect)context).AddMessage(Location, aex.ErrorCode, aex.ErrorMsgArgs);
                context.ListingWriter.Write(Location);
            }
        }

        /// <summary>
        /// When an instruction fixer is present, it alone handles the command and no listing is
        /// written here. Otherwise the program counter is saved before the processor runs, so the
        /// listing shows the starting address.
        /// </summary>
        private void TryInstruction(IAssemblingContext context, string command, IList<IExpression> parameters)
        {
            if (context.InstructionFixer != null)
            {
                context.InstructionFixer.Execute(Location, context, command, parameters);
                return;
            }

            var saveCurrentPc = context.GetCurrentPc();
            var listingData = context.InstructionProcessor.Execute(Location, command, parameters.ToArray());
            if (listingData == null)
            {
                return;
            }
            context.ListingWriter.Write(saveCurrentPc, Location, listingData);
        }
    }

    /// <summary>
    /// .incbin "source"[,offset_expression[,length_expression]]
    /// </summary>
    internal abstract class IncludeBinaryFileStatement : AbstractStatement
    {
        private readonly IExpression _expr;

        protected IncludeBinaryFileStatement(ISrcLoc location, IExpression expr)
            : base(location)
        {
            _expr = expr;
        }

        protected abstract string GetCommandString();

        /// <summary>
        /// The file name comes from a string expression; an evaluation failure is reported and
        /// nothing is included.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                context.ListingWriter.Write(Location);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            var evalResult = _expr.EvalAsString(context);
            if (!evalResult.EvalOk)
            {
                ((IErrorCollect)context).AddMessage(Location, evalResult.Message.Code, evalResult.Message.Args);
                return;
            }

            var filename = evalResult.ResultAsString;
            var sym_seeker = context.ServiceProvider.GetService<ISymbolService>();

            ISymbol symbol;
            // If the name matches a symbol whose string evaluation succeeds, the symbol's string
            // replaces the name, so a symbol can stand for the file.
            if (sym_seeker.TryLookupSymbol(context.ServiceProvider, filename, out symbol))
            {
                var sym_eval_result = symbol.EvalString();
                if (sym_eval_result.EvalOk)
                {
                    filename = sym_eval_result.ResultAsString;
                }
            }
            filename = context.Config.FindUserFile(filename);
            context.ListingWriter.Write(Location);

            var path_filename = context.Config.FindUserFile(filename);
            // The case-insensitive extension check reports E11270 but does not stop the include.
            if (path_filename.EndsWith(".v5dx", System.StringComparison.OrdinalIgnoreCase))
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E11270);
            }
            // A missing file reports E10004 with the name as resolved by FindUserFile.
            if (File.Exists(path_filename))
            {
                context.IncludeDataFile(Location, path_filename);
            } else {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E10004, filename);
            }
        }
    }

    /// <summary>
    /// .include "filename"
    /// </summary>
    internal abstract class IncludeStatement : AbstractStatement
    {
        private readonly IExpression _expr;

        protected IncludeStatement(ISrcLoc location, IExpression expr)
            : base(location)
        {
            _expr = expr;
        }

        protected abstract void StartNewParser(IAssemblingContext context, string fname);

        protected abstract string GetCommandString();

        /// <summary>
        /// The listing line is written before the macro check, so the directive is listed both when
        /// recorded into a macro and when executed.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            var evalResult = _expr.EvalAsString(context);
            if (!evalResult.EvalOk)
            {
                ((IErrorCollect)context).AddMessage(Location, evalResult.Message.Code, evalResult.Message.Args);
            }

            var filename = evalResult.ResultAsString;
            var sourceFileService = context.ServiceProvider.GetService<ISourceFileService>();
            // A name already in the source file list reports E11032 and is not included again; the
            // check compares the text before StartIncludeFile resolves it.
            if (sourceFileService.GetFilenameList().Contains(filename))
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E11032);
                return;
            }

            // The name returned by StartIncludeFile is used from here on, and it is added to
            // IncludedFiles before its existence is checked.
            filename = sourceFileService.StartIncludeFile(Location, filename);
            context.Result.IncludedFiles.Add(filename);
            if (!context.Config.IncludeFileProvider.CheckFileExist(filename))
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.E10004, filename);
                return;
            }

            // The file state is pushed before the subclass starts the new parser, so the included
            // file's statements run inside it with the current state as parent.
            stack.PushState(new FileState(Location, filename, stack.CurrentState));
            StartNewParser(context, filename);
        }
    }

    /// <summary>
    /// .list [on|off]
    /// </summary>
    internal class ListOutStatement : AbstractStatement
    {
        private string arg;

        public ListOutStatement(ISrcLoc location, string arg)
            : base(location)
        {
            this.arg = arg;
        }

        /// <summary>
        /// Arguments are matched case-insensitively, and anything other than on or off is ignored.
        /// Each off wraps the current writer in another EmptyListingWriter, while each on unwraps
        /// one layer. So off, off, on leaves listing still off.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (arg.Equals("on", System.StringComparison.OrdinalIgnoreCase))
            {
                if (context.ListingWriter is EmptyListingWriter)
                {
                    context.ListingWriter = ((EmptyListingWriter)context.ListingWriter).UnWrap();
                }
            }
            else if (arg.Equals("off", System.StringComparison.OrdinalIgnoreCase))
            {
                context.ListingWriter = new EmptyListingWriter(context.ListingWriter);
            }
        }
    }

    /// <summary>
    /// .local label1[[,label2][,label3]]
    /// </summary>
    internal abstract class LocalStatement : AbstractStatement
    {
        private readonly string[] _locals;

        protected LocalStatement(ISrcLoc location, IList<string> locals)
            : base(location)
        {
            _locals = locals.ToArray();
        }

        /// <summary>
        /// Copies the text of each identifier node in list order.
        /// </summary>
        protected LocalStatement(ISrcLoc srcLoc, IdListNode locals)
            : base(srcLoc)
        {
            var new_locals = new List<string>();
            foreach(var id in locals.IdList)
            {
                new_locals.Add(id.Text);
            }
            _locals = new_locals.ToArray();
        }

        protected abstract string GetCommandString();

        /// <summary>
        /// The line is always listed. Outside a macro definition the directive only gives W20020;
        /// inside one, the names are added as local symbols of the macro being defined.
        /// </summary>
        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);

            if (!stack.IsCurrentlyInMacroDefine)
            {
                ((IErrorCollect)context).AddMessage(Location, MessageCode.W20020);
                return;
            }
            stack.CurrentMacroDefineState.Macro.AddLocalSymbol(_locals);
        }
    }
}
