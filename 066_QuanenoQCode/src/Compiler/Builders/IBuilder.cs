namespace Quaneno.QCode.Compiler.Builders
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Syntax;
    using Quaneno.QCode.Syntax.Steps;

    /// <summary>
    /// Builder
    /// </summary>
    internal interface IBuilderFactory
    {
        /// <summary>
        /// Create item data builder
        /// </summary>
        /// <param name="id">Section type</param>
        /// <returns>Section builder</returns>
        ISectionBuilder Create(SectionId id);
    }

    /// <summary>
    /// Create step information builder
    /// </summary>
    internal interface ICommandStepCreator
    {

        /// <summary>
        /// Create command step
        /// </summary>
        /// <param name="keyword">Command step id</param>
        /// <param name="node">Syntax node</param>
        /// <returns>Command step</returns>
        IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node);
    }

    /// <summary>
    /// DoWhile step information Generation and detection class interface
    /// </summary>
    internal interface IDoWhileStepCreator
    {
        /// <summary>
        /// Try to create do while step
        /// </summary>
        /// <param name="node">Syntax node</param>
        /// <param name="step">Do while step</param>
        /// <returns>Result</returns>
        bool TryCreate(DoWhileStep node, out IQCodeStep step);
    }

    /// <summary>
    /// for step information Generation and detection class interface
    /// </summary>
    internal interface IForStepCreator
    {
        /// <summary>
        /// Try to create for
        /// </summary>
        /// <param name="node">Syntax node</param>
        /// <param name="step">for step</param>
        /// <returns>Result</returns>
        bool TryCreate(ForEachStep node, out IQCodeStep step);
    }

    /// <summary>
    /// Switch step information Generation and detection class interface
    /// </summary>
    internal interface ISwitchStepCreator
    {
        /// <summary>
        /// Try to create switch step
        /// </summary>
        /// <param name="node">Syntax node</param>
        /// <param name="step">Switch step</param>
        /// <returns>Result</returns>
        bool TryCreate(SwitchStep node, out IStepSwitch step);
    }

    /// <summary>
    /// Variable assignment statement step information Generation and detection class interface
    /// </summary>
    internal interface IVarAssignStepCreator
    {
        /// <summary>
        /// Try to create variable assignment step
        /// </summary>
        /// <param name="node">Syntax node</param>
        /// <param name="step">Variable assignment step</param>
        /// <returns>Result</returns>
        bool TryCreate(VarAssignStep node, out IQCodeStep step);
    }

    /// <summary>
    /// While step information Generation and detection class interface
    /// </summary>
    internal interface IWhileStepCreator
    {
        /// <summary>
        /// Try to create while step
        /// </summary>
        /// <param name="node">Syntax node</param>
        /// <param name="step">while step</param>
        /// <returns>Result</returns>
        bool TryCreate(WhileStep node, out IQCodeStep step);
    }

    /// <summary>
    /// conditional step information Generation and detection class interface
    /// </summary>
    internal interface IConditionalCreator
    {
        /// <summary>
        /// Try to create conditional step
        /// </summary>
        /// <param name="node">Conditional statement syntax</param>
        /// <param name="step">Conditional step</param>
        /// <returns>Result</returns>
        bool TryCreate(IConditionalStep node, out IQCodeStep step);
    }

    /// <summary>
    /// Section builder
    /// </summary>
    internal interface ISectionBuilder
    {
        /// <summary>
        /// Build section
        /// </summary>
        /// <param name="context">Build context information</param>
        /// <param name="section">Syntax section</param>
        void Build(BuildContext context, Section section);
    }

    /// <summary>
    /// Step parameter constraint class interface
    /// </summary>
    internal interface IArgPattern
    {
        /// <summary>
        /// Acceptable parameter format
        /// </summary>
        /// <returns>Acceptable parameter list</returns>
        System.Collections.Generic.IEnumerable<string> AcceptFormats();

        /// <summary>
        /// Get step creator matching the specified parameters
        /// </summary>
        /// <param name="parameter">Step parameter</param>
        /// <returns>Pattern matching step factory</returns>
        ICommandStepCreator GetCreator(ICommandStepParameter parameter);
    }

    /// <summary>
    /// Parameter check class interface
    /// </summary>
    internal interface IArgChecker
    {
        /// <summary>
        /// Get acceptable parameter format
        /// </summary>
        /// <returns>Acceptable parameter format</returns>
        string GetAcceptFormat();
        /// <summary>
        /// Check whether it matches the specified parameter
        /// </summary>
        /// <param name="parameter">Check parameter</param>
        /// <returns>Judgment result</returns>
        bool IsMatch(ICommandStepParameter parameter);
    }

    /// <summary>
    /// Parameter kinds a step argument can take. The QcText string is the name shown in the list of
    /// accepted formats, so renaming one changes user-facing diagnostics.
    /// </summary>
    internal enum ArgType
    {
        /// <summary>
        /// Has no QcText and so has no accepted-format text; it stands for a parameter whose kind
        /// could not be determined.
        /// </summary>
        Unknown,

        [QcText("number")] Number,
        [QcText("signed number")] SignedNumber,
        [QcText("number%")] PercentNumber,
        [QcText("integer")] Integer,
        [QcText("channel")] Channel,
        [QcText("frequency")] Frequency,
        [QcText("register")] Reg,
        /// <summary>
        /// Register pairs joined by colons, as in the shown text "reg:reg...".
        /// </summary>
        [QcText("reg:reg...")] RegPair,
        /// <summary>
        /// Same as RegPair, with an optional trailing "++" form.
        /// </summary>
        [QcText("reg:reg...[++]")] RegPairInc,
        [QcText("reg[++]")] RegInc,
        [QcText("id")] Id,
        [QcText("$alias")] Alias,
        [QcText("$alias.sub")] AliasSub,
        [QcText("port")] Port,
        [QcText("pin")] Pin,
        [QcText("@1001")] BitEn,
        [QcText("time")] Time,
        [QcText("note")] Note,
        [QcText("keyword")] ReservedWord,
        [QcText("filename")] FileName,
        [QcText("string")] String,
        /// <summary>
        /// Stands for a variable number of trailing arguments, shown as "...".
        /// </summary>
        [QcText("...")] Varargs
    }

    /// <summary>
    /// Finds the argument pattern for a keyword and builds the step reported when no pattern
    /// matches.
    /// </summary>
    internal interface IStepParameterPatternFactory
    {
        /// <summary>
        /// Builds a step that stands in for a command whose parameters matched none of the accepted
        /// formats; acceptFormats carries those formats so the message can list them.
        /// </summary>
        IQCodeStep CreateErrorStep(ReservedWordToken reservedWord, CommandStep cmd, System.Collections.Generic.IEnumerable<string> acceptFormats);

        /// <summary>
        /// Methods for finding data creators for step parameters
        /// </summary>
        /// <param name="keyword">Target keywords</param>
        /// <returns>Argument pattern</returns>
        IArgPattern Create(ReservedWordId keyword);
    }

    /// <summary>
    /// Model initialization class interface
    /// </summary>
    internal interface IModelInitializer
    {
        /// <summary>
        /// Receives each parsed section's data in turn; there is one setter per section kind.
        /// </summary>
        void SetActionFileSection(QCodeElementCollection<QCodeActionFile> data);
        void SetActionIoSection(ActionIoModel data);
        void SetActionmarkStateSection(QCodeElementCollection<IQCodeMarkState> data);
        void SetAsmSection(QCodeElementCollection<QCodeAsm> data);
        void SetBackgroundSection(QCodeElementCollection<IQCodePath> data);
        void SetEnvlopeFileSection(QCodeElementCollection<QCodeEnvelopeFile> data);
        void SetExternalMemorySection(QCodeElementCollection<QCodeSpiFlashFile> files);
        /// <summary>
        /// Input and output states take a SectionId because several section kinds share the same
        /// data shape.
        /// </summary>
        void SetInputStateSection(SectionId section, QCodeElementCollection<IQCodeInputState> data);
        void SetInstrumentFileSection(QCodeElementCollection<IQCodeInstrumentFile> data);
        void SetInterruptSection(QCodeElementCollection<IQCodePath> data);
        void SetIoExpanderSection(IoExpanderModel data);
        void SetIrReceiveSection(QCodeElementCollection<IQCodeIrReceivePath> data);
        void SetLedStringSection(QCodeElementCollection<QCodeLedStripFile> data);
        void SetLedStripSection(LedStripModel data);
        void SetMacroSection(QCodeElementCollection<IQCodePath> data);
        /// <summary>
        /// Single-object setters (melody database, SPI flash, touch key, QIO custom) take one file
        /// or model rather than a collection.
        /// </summary>
        void SetMelodyDatabaseSection(IQCodeMdbFile data);
        void SetMelodyMarkStateSection(QCodeElementCollection<IQCodeMarkState> data);
        void SetMusicFileSection(QCodeElementCollection<QCodeToneFile> data);
        void SetNoteonStateSection(QCodeElementCollection<QCodeMarkState> data);
        /// <summary>
        /// Takes a SectionId for the same reason as SetInputStateSection.
        /// </summary>
        void SetOutputStateSection(SectionId section, QCodeElementCollection<IQCodeOutputState> data);
        void SetPathSection(QCodeElementCollection<IQCodePath> data);
        void SetPiomarkSection(QCodeElementCollection<IQCodeMarkState> data);
        void SetQioSection(QioModel section);
        /// <summary>
        /// Takes a single assembly element rather than a collection.
        /// </summary>
        void SetQioCustomSection(QCodeAsm data);
        void SetSentenceSection(QCodeElementCollection<IQCodePath> data);
        void SetSpiFlashSection(QCodeSpiFlashFile data);
        void SetSubroutineSection(QCodeElementCollection<IQCodePath> data);
        void SetStorageVariableSection(QCodeElementCollection<QCodeVariable> data);
        void SetSymbolSection(QCodeElementCollection<QCodeSymbol> data);
        void SetTableSection(QCodeElementCollection<QCodeTable> data);
        void SetTouchkeyFileSection(QCodeTouchkeyFile file);
        void SetVariableSection(QCodeElementCollection<QCodeVariable> data);
        void SetVoiceFileSection(QCodeElementCollection<IQCodeVoiceFile> data);
        void SetWavemarkStateSection(QCodeElementCollection<IQCodeMarkState> data);
    }

    /// <summary>
    /// Option value setter class interface
    /// </summary>
    internal interface IQCodeOptionSetter
    {
        /// <summary>
        /// Set option value
        /// </summary>
        /// <param name="ec">Error collector</param>
        /// <param name="nameLoc">Location of the option name</param>
        /// <param name="valLoc">Location of the option value</param>
        /// <param name="stmtLocation">Location of the statement</param>
        /// <param name="key">Option key</param>
        /// <param name="value">Option value</param>
        void SetValue(IErrorCollect ec, ITextLocation nameLoc, ITextLocation valLoc, ITextLocation stmtLocation, string key, string value);
    }

    /// <summary>
    /// Step creation handler class interface
    /// </summary>
    internal interface IStepCreateHandler
    {
        /// <summary>
        /// Create step
        /// </summary>
        /// <param name="node">Syntax node</param>
        /// <returns>Created step</returns>
        IQCodeStep Create(IStep node);
    }

    /// <summary>
    /// Option item
    /// </summary>
    internal interface OptionItem
    {
        /// <summary>
        /// Location of the option name
        /// </summary>
        ITextLocation NameLocation { get; set; }
        /// <summary>
        /// Option value
        /// </summary>
        object Value { get; set; }
        /// <summary>
        /// Location of the option value
        /// </summary>
        ITextLocation ValueLocation { get; set; }
    }
}
