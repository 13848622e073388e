/*
 * Base state for one assembly run. It owns the state stack, the message and symbol collections and
 * the listing and binary writers, and drives them through a macro prescan, pass 1 and pass 2.
 * SetupService must run first, because BeginPass and the message methods read ServiceProvider.
 * BeginPass must then be called before each pass: it resets the parts that pass needs and pushes a
 * fresh FileState for the main file. Macro expansion is handled as a transaction: BeginMacro
 * starts buffering in all four collaborators, then AcceptMacro commits or RollBackMacro discards
 * what was buffered.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Service.details;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Service;
using Quaneno.Assembly.Service.details;
using Quaneno.Core;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.Internals
{
    /// <summary>
    /// Subclasses supply the current program counter and the StartIfFalse and EndIfFalse handling.
    /// </summary>
    internal abstract class AssemblingContext : IAssemblingContext, IErrorCollect, IMacroRollBackable
    {
       
        #region Constructor

        protected AssemblingContext(AsmConfigImp config, IBinFileGenerator binGen, IListingWriter listing)
        {
            Config = config;
            BinfileGenerator = binGen;
            // The binary generator is given this context as its IErrorCollect.
            BinfileGenerator.ErrorCollect = this;
            ListingWriter = listing;
            _stack = new StateStack(this);
            Pass = AsmPass.PreScanMacro;
            // This collection writes into the initial _result. Starting pass 2 replaces both the
            // result and the collection.
            _msgCollection = new MessageCollection(_result, config);
            MaskRom = config.GetMaskRom();
        }

        #endregion

        #region Implementation of IAssemblingContext

        /// <summary>
        /// Commits the output buffered since BeginMacro in all four collaborators, in the same
        /// order used by BeginMacro and RollBackMacro.
        /// </summary>
        public void AcceptMacro()
        {
            BinfileGenerator.AcceptMacro();
            ListingWriter.AcceptMacro();
            _msgCollection.AcceptMacro();
            _symbolCollection.AcceptMacro();
        }

        public void AddMessage(MessageCode errorId, params string[] args)
        {
            // Disabled codes are dropped here, before the current location is used. The overload
            // below checks them again for direct callers.
            if (Config.DisableWarning.Contains((int)errorId))
            {
                return;
            }
            // _currentLocation is the last location passed to UpdateLineNumber. It is null until
            // that method has been called.
            AddMessage(_currentLocation, errorId, args);
        }

        public void AddMessage(ISrcLoc srcLoc, MessageCode errorId, params string[] args)
        {
            if (Config.DisableWarning.Contains((int)errorId))
            {
                return;
            }
             
            var locket = ServiceProvider.GetService<IDebugLineService>();
            // While the debug-line service holds a locked location, every message is reported
            // there instead of at srcLoc.
            if (locket.LockedLocation != null)
            {
                srcLoc = locket.LockedLocation;
            }
            var src = ServiceProvider.GetService<ISourceFileService>();
            var err_t = ServiceProvider.GetService<IErrorMessageService>().GetTextFromMessageCode(errorId, args);
            var msg = new AsmMessage(errorId, err_t);
            // Codes whose numeric value is below 20000 are errors; all others are warnings.
            msg.Severity = (int)errorId < 20000 ? AsmMsgSeverity.ERROR : AsmMsgSeverity.WARNING;
            msg.FileName = src.GetPrescanFilenameByIndex(srcLoc.File);
            msg.SetLocation(srcLoc);
            ListingWriter.WriteMessage(msg.ListingMessage);
            var state = Scope.CurrentState;
            // Builds the macro call chain by walking the state stack down to level 0. The first
            // entry is the message's own location. For each macro expansion found, the last entry
            // is tagged with that macro's name and the expansion's start location is appended.
            // Example: an error inside macro B expanded within macro A gives [error line : B, B's
            // start : A, A's start].
            var file_list = new List<LineNumber>();
            file_list.Add(new LineNumber(src.GetPrescanFilenameByIndex(srcLoc.File), srcLoc));
            while (state.Level > 0)
            {
                if (state is MacroExpansionState macro)
                {
                    file_list[file_list.Count - 1].MacroName = macro.MacroName;
                    var file_name = src.GetPrescanFilenameByIndex(macro.StartLocation.File);
                    file_list.Add(new LineNumber(file_name, macro.StartLocation));
                }
                state = state.Parent;
            }
            foreach (var lineNumber in file_list)
            {
                msg.AddMacroHistory(lineNumber);
            }
            // In the prescan and pass 1, messages are written to the listing but not collected, so
            // each one reaches the result once, in pass 2. After cancellation, messages are
            // collected in any pass.
            if (Pass == AsmPass.Pass2 || Config.CancelToken.IsCancellationRequested)
            {
                _msgCollection.AddMessage(msg);
            }
        }

        /// <summary>
        /// Starts buffering in the binary generator, listing, messages and symbols. Exactly one of
        /// AcceptMacro or RollBackMacro must follow.
        /// </summary>
        public void BeginMacro()
        {
            BinfileGenerator.BeginMacro();
            ListingWriter.BeginMacro();
            _msgCollection.BeginMacro();
            _symbolCollection.BeginMacro();
        }

        /// <summary>
        /// Pass 1 resets the stack and the binary generator and puts the symbol service in pass 1.
        /// Pass 2 starts pass 2 on the stack and generator, replaces the result and the message
        /// collection, resets the file includer if one is set, and puts the symbol service in pass
        /// 2. Every pass ends by informing the source file service of the pass and calling Initial.
        /// </summary>
        public virtual void BeginPass(AsmPass pass)
        {
            Pass = pass;
            if (pass == AsmPass.PreScanMacro)
            {
                Pass = AsmPass.PreScanMacro;
                _stack.PreScan();
            }
            else
            {
                if (pass == AsmPass.Pass1)
                {
                    _stack.BeginPass1();
                    BinfileGenerator.Reset(ServiceProvider);
                    ServiceProvider.GetService<ISymbolService>().Pass = 1;
                }
                else if (pass == AsmPass.Pass2)
                {
                    Scope.BeginPass2();
                    BinfileGenerator.BeginPass2(ServiceProvider);
                    // The new result and collection discard anything collected earlier, including
                    // messages still buffered by the old collection.
                    _result = new AssemblyResult();
                    _msgCollection = new MessageCollection(_result, Config);
                    if (FileIncluder != null)
                    {
                        FileIncluder.Reset();
                    }
                    ServiceProvider.GetService<ISymbolService>().Pass = 2;
                }
            }
            ServiceProvider.GetService<ISourceFileService>().BeginPass(pass);
            Initial();
        }

        public void DoStatement(IStatement statement)
        {
            // Statements are skipped while the scope cannot process them, unless the statement
            // sets ForceProcess.
            if (!Scope.CanProcessStatement && !statement.ForceProcess)
            {
                return;
            }
            statement.Process(Scope, this);
        }

        public abstract void EndIfFalse();

        /// <summary>
        /// Ends an included file by popping states down to and including its FileState. If other
        /// states are still open, only the innermost one is reported through CheckBrokenState.
        /// </summary>
        public virtual void EndIncludeFile()
        {
            var current_state = _stack.CurrentState;
            if (current_state is FileState)
            {
                _stack.PopState();
            }
            else
            {
                CheckBrokenState(current_state);
                while (!(_stack.CurrentState is FileState))
                {
                    _stack.PopState();
                }
                _stack.PopState();
            }
        }

        /// <summary>
        /// The main file's FileState is left on the stack; an unclosed innermost state is only
        /// reported.
        /// </summary>
        public virtual void EndMainFile()
        {
            var state = Scope.CurrentState;
            if (!(state is FileState)) 
            {
                CheckBrokenState(state);
            }
        }

        public abstract IAddress GetCurrentPc();

        /// <summary>
        /// Loaded bytes go straight to the binary generator with no name. A load failure thrown as
        /// AssemblingException becomes a message at srcLoc and does not stop the run.
        /// </summary>
        public void IncludeDataFile(ISrcLoc srcLoc, string absFileName)
        {
            try
            {
                var buffer = FileIncluder.LoadFile(absFileName);
                BinfileGenerator.AddData(null, buffer);
            }
            catch (AssemblingException ex)
            {
                AddMessage(srcLoc, ex.ErrorCode, ex.ErrorMsgArgs);
            }
        }

        /// <summary>
        /// Cancelling the shared token also makes AddMessage collect messages in any pass.
        /// </summary>
        public void InternalCancel()
        {
            Config.CancelSource.Cancel();
        }

        public IState PopState()
        {
            return Scope.PopState();
        }

        /// <summary>
        /// Pops states until a macro expansion state has been popped or only the global state
        /// remains. The global state itself is never popped.
        /// </summary>
        public virtual void PopStateToMacroExpansion()
        {
            while (!(Scope.CurrentState is GlobalState))
            {
                if (Scope.PopState() is MacroExpansionState)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Writes only errors. A blank line and the heading appear before the first error; when
        /// there are no errors, nothing is written.
        /// </summary>
        public void PrintErrList()
        {
            if (Result.Messages.Count == 0)
            {
                return;
            }
            var is_title = true;
            foreach (var msg in Result.Messages)
            {
                if (msg.Severity == AsmMsgSeverity.ERROR)
                {
                    if (is_title)
                    {
                        is_title = false;
                        ListingWriter.WriteMessage("");
                        ListingWriter.WriteMessage("ERROR LIST");
                    }
                    ListingWriter.WriteMessage(msg.ToString());
                }
            }
        }

        public void PrintFileList()
        {
            var src_file = ServiceProvider.GetService<ISourceFileService>();
            var list = src_file.GetFilenameList();
            var size = list.Count;
            ListingWriter.WriteMessage("");
            ListingWriter.WriteMessage("SOURCE FILE TABLE");
            // Entry 0 of the file name list is skipped. The others are numbered with three digits,
            // e.g. "001 name".
            for (var i = 1; i < size; i++)
            {
                ListingWriter.WriteMessage(string.Format("{0:000} {1}", i, list[i]));
            }
        }

        public void PushState(IState state)
        {
            Scope.PushState(state);
        }

        /// <summary>
        /// Rejects instruction names, unknown symbols and labels with one message each; only other
        /// symbols reach Scope.RemoveSymbol.
        /// </summary>
        public virtual void RemoveSymbol(ISrcLoc srcLoc, string symbolName)
        {
            //不能删除Instruction
            if (InstructionProcessor.IsInstruction(symbolName))
            {
                AddMessage(srcLoc, MessageCode.E11238);
                return;
            }

            ISymbol sym;


            //没有的话不用处理了
            if (!ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(ServiceProvider, symbolName, out sym))
            {
                AddMessage(srcLoc, MessageCode.E11239);
                return;
            }


            //不能删除指令符号
            if (sym is Label)
            {
                AddMessage(srcLoc, MessageCode.E11240);
                return;
            }

            //注意，此处不用删除内部的宏参数符号，因为当前作用域不可能有宏参数符号出现
            //宏参数符符号只会直接出现在宏的生成模块内部

            Scope.RemoveSymbol(symbolName);
        }

        /// <summary>
        /// Discards the output buffered since BeginMacro in all four collaborators.
        /// </summary>
        public void RollBackMacro()
        {
            BinfileGenerator.RollBackMacro();
            ListingWriter.RollBackMacro();
            _msgCollection.RollBackMacro();
            _symbolCollection.RollBackMacro();
        }

        /// <summary>
        /// Maps a per-pass fraction onto the whole run: it is divided by three, then offset by 0.33
        /// in pass 1 and 0.66 in pass 2. For example, 0.5 in pass 2 gives about 0.83. Progress is
        /// reported only when it has risen by at least 0.1 since the last report. The location is
        /// stored even when percentage is 0 or negative.
        /// </summary>
        public void UpdateLineNumber(ISrcLoc srcLoc, double percentage)
        {
            if (percentage > 0)
            {
                percentage = percentage / 3;                
                if (Pass == AsmPass.Pass1) 
                {
                    percentage += 0.33;
                }
                if (Pass == AsmPass.Pass2)
                {
                    percentage += 0.66;
                }
                if (percentage - _lastPercentage >= 0.1)
                {
                    Config.OnProgressChanged(this, new AsmProgressArg(_stack.CurrentFileName, srcLoc.Line, percentage));
                    _lastPercentage = percentage;
                }
            }
            _currentLocation = srcLoc;
        }


        #endregion
        #region private
        private readonly StateStack _stack;
        private ISrcLoc _currentLocation;
        /// <summary>
        /// Overall progress at the last report. BeginPass does not reset it.
        /// </summary>
        private double _lastPercentage;
        /// <summary>
        /// Not readonly, because starting pass 2 replaces it.
        /// </summary>
        private MessageCollection _msgCollection;
        /// <summary>
        /// Asks the unclosed state which message it should give; NoError means nothing is reported.
        /// </summary>
        private void CheckBrokenState(IState currentState)
        {
            var msg_code = currentState.GetBrokenStateMessage();
            if (msg_code != MessageCode.NoError)
            {
                AddMessage(currentState.StartLocation, msg_code);
            }
        }
        /// <summary>
        /// Resets state IDs and debug lines, then pushes the main assembly file as a FileState with
        /// no source location, on top of the current top state.
        /// </summary>
        private void Initial()
        {
            StateIdTracker.Reset();
            ServiceProvider.GetService<IDebugLineService>().Initial();
            _stack.PushState(new FileState(NullSrcLoc.Instance, Config.AsmFileName, _stack.CurrentState));
        }
        #endregion

        #region protected


        /// <summary>
        /// The constructor starts this at PreScanMacro; BeginPass sets it for each pass.
        /// </summary>
        protected AsmPass Pass;

        #endregion

        #region 2019

      
        public IBinFileGenerator BinfileGenerator { get; set; }

        public AsmConfigImp Config { get; private set; }

        public IFileIncluder FileIncluder { get; set; }

        public IInstructionFixer InstructionFixer { get; set; }

        public IInstructionProcessor InstructionProcessor { get; set; }

        public IListingWriter ListingWriter { get; set; }

        public IMicronMaskRom MaskRom { get; set; }

        /// <summary>
        /// Replaced when pass 2 starts, so it should be read after that pass.
        /// </summary>
        public AssemblyResult Result
        {
            get { return _result; }

        }

        public StateStack Scope
        {
            get { return _stack; }

        }

        public IServiceContainer ServiceProvider { get; set; }

        private AssemblyResult _result = new AssemblyResult();
        /// <summary>
        /// The same instance is passed to the SymbolService in SetupService and is driven by the
        /// macro Begin, Accept and RollBack methods here.
        /// </summary>
        private SymbolCollection _symbolCollection = new SymbolCollection();

        public abstract void StartIfFalse();

        /// <summary>
        /// ServiceProvider is assigned only after the three services are registered.
        /// BinfileGenerator must already be set, because the ELF file service is built from it.
        /// </summary>
        public virtual void SetupService(IServiceContainer provider)
        {
            provider.Set<ISymbolService>(new SymbolService(this, _symbolCollection));
            provider.Set<IElfFileService>(new ElfFileService(BinfileGenerator));
            provider.Set<IErrorMessageService>(Config.ErrorMessageService);
            ServiceProvider = provider;
        }
        #endregion  
    }
}
