/*
 * Collects transform rules through chained Add methods and builds a transformer from them. Each
 * Add method appends one or more rule objects to a private list and returns the same factory, so
 * calls can come in any order. CreateTransformer sorts that list by each rule's position in the
 * ruleOrder type table and hands the rules to a new transformer, so the run order comes from the
 * table and not from the call order. Many rules share one lazily built variable container, and the
 * two play-QIO rules share one sorted set of macros.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Syntax.Transform
{
    /// <summary>
    /// Syntax transformer factory
    /// </summary>
    internal class SyntaxTransformerFactory
    {
        #region Main facility

        /// <summary>
        /// Create transformer
        /// </summary>
        /// <returns></returns>
        public ISyntaxTransformer CreateTransformer()
        {
            // create new instance so we can recycle the factory for multiple usage
            var ret = new details.SyntaxTransformer();

            // Sorts the stored list in place. The list keeps its rules, so a later call sees them
            // plus anything added since. List.Sort is not stable, so two rules of the same type,
            // such as the output-state rules from AddPlayQioTransformRule and
            // AddOutputStateRemoveVioRule, compare equal and may come out in either order.
            rules.Sort(new TypeComparer(ruleOrder));
            foreach (var each in rules)
            {
                // Rules arrive in sorted order: an IoSettingTransform added before an
                // AddIoInitLowTransform still reaches the transformer after it.
                ret.AddRule(each);
            }
            return ret;
        }

        /// <summary>
        /// Ranks rules by the index of their exact runtime type in ruleOrder. A subclass of a
        /// listed type is not found, because lookup uses GetType rather than assignability.
        /// </summary>
        class TypeComparer : IComparer<details.SyntaxTransformRule>
        {
            /// <summary>
            /// Maps each rule type to its index. If a type were listed twice, the later index would
            /// win, because the indexer overwrites.
            /// </summary>
            private Dictionary<Type, int> map = new Dictionary<Type, int>();

            public TypeComparer(Type[] ruleOrder)
            {
                for (int i = 0; i < ruleOrder.Length; ++i)
                {
                    this.map[ruleOrder[i]] = i;
                }
            }

            /// <summary>
            /// Compares by table index. For example, AddIoInitLowTransform (0) against
            /// IoSettingTransform (7) gives a negative result, so the init rule runs first. Two
            /// rules of the same type give 0.
            /// </summary>
            public int Compare(details.SyntaxTransformRule x, details.SyntaxTransformRule y)
            {
                int xOrder;
                // A rule type missing from ruleOrder throws here, during the sort, and List.Sort
                // reports it wrapped in an InvalidOperationException. A list of zero or one rule
                // needs no comparison, so it never reaches this check.
                if (!this.map.TryGetValue(x.GetType(), out xOrder))
                {
                    throw new KeyNotFoundException(string.Format("The SyntaxTransformRule type '{0}' should be defined in '{1}.{2}'", x.GetType().Name, typeof(SyntaxTransformerFactory).Name, "rules"));
                }

                int yOrder;
                if (!this.map.TryGetValue(y.GetType(), out yOrder))
                {
                    throw new KeyNotFoundException(string.Format("The SyntaxTransformRule type {0} should be defined in {1}.{2}", y.GetType().Name, typeof(SyntaxTransformerFactory).Name, "rules"));
                }

                return xOrder.CompareTo(yOrder);
            }
        }

        /// <summary>
        /// Array position is run position, with lower indexes running earlier. Every rule type that
        /// an Add method creates appears here, and a new rule class must be inserted at its place
        /// or sorting throws. Blank lines only group entries and do not affect order.
        /// </summary>
        private Type[] ruleOrder = new Type[]{
            typeof(details.AddIoInitLowTransform),
            typeof(details.RefactoryStepDelayAddUnitTransform),
            typeof(details.ReplaceActionFileTransform),
            typeof(details.RemovePathTransform),
            typeof(details.SectionSentenceToMacroTransform),
            typeof(details.OptionAddTransform),
            typeof(details.OptionChangeRemoveTransform),
            typeof(details.IoSettingTransform),
            typeof(details.IoStatementTransform),

            typeof(details.MultiplyTransformRule),
            typeof(details.StepOldVoiceCommandTransform),
            typeof(details.StepCmdRemove1Transform),
            typeof(details.StepCmdRemove2Transform),
            typeof(details.StepCmdArgRemoveTransform),
            typeof(details.StepIrTxOldStyleTransform),
            typeof(details.StepTable12BitTo4BitTransform), // may insert table command
            typeof(details.StepRepeatExpandTransform),
            typeof(details.StepBgExpandTransform),
            typeof(details.StepPlayRegIncTransform),
            typeof(details.StepParameterRegTupleToVariableTransform),
            typeof(details.StepDelayReg4096Transform),

            typeof(details.OutputStepTransform),

            typeof(details.IoRemappingSymbolToPortTransform),
            typeof(details.IoRemappingPortToRegisterTransform),
            typeof(details.IoRemappingPortToPinTransform),

            typeof(details.OutputStateRemoveFdTransform),

            typeof(details.PlayVChannelRemappingTransform),
            typeof(details.PlayMAppendChannelTransform),
            typeof(details.PlayMToSpiPlayTransform),
            typeof(details.PlayMToSpiPlayTransform2), // these two music must be after each other
            typeof(details.WavemarkHandlerTransform),
            typeof(details.StepVoiceNameToPlayVTransform),
            typeof(details.StepPlayInsertStopTransform),

            typeof(details.PlayQioTransform),
            typeof(details.PlayQioMacroTransform),
            typeof(details.OutputStateTransform),
            
            typeof(details.PlayVTransform),
            
            typeof(details.StepCmdArgModifyTransform),
            typeof(details.WaveMarkToActionMarkTransform),
            typeof(details.MarkStateRenameTransform), // action mark must before mark state rename

            typeof(details.IoRemappingInputStateTransform),
            typeof(details.IoRemappingOutputStateTransform),
            typeof(details.IoRemappingPinToPinTransform),

            typeof(details.VariableDefineTransform),
            typeof(details.SpiFlashTransform),
            typeof(details.MidiChannelTransform),

            typeof(details.CommentTransform),
            typeof(details.RemoveSectionContentTransform),
            typeof(details.RemoveNotSupportSectionTransform),
            typeof(details.InsertPathStepTransform),
            typeof(details.FileReplaceRule),
            
            typeof(details.PrettyFormatSectionName),
            typeof(details.PrettyFormatIoStatementOrder),
            typeof(details.PrettyFormatTabToSpace),
            typeof(details.PrettyFormatStateStatementAlignment),
            typeof(details.PrettyFormatSectionOrder),
            typeof(details.PrettyFormatOptionAlignment),
            typeof(details.PrettyFormatLineWrapping),
            typeof(details.PrettyFormatNewLineBeforeEachSection)
        };

        #endregion

        #region add rule functions

        /// <summary>
        /// Add play M append channel transform rule
        /// </summary>
        /// <param name="service">Service</param>
        /// <returns></returns>
        public SyntaxTransformerFactory AddPlayMAppendChannelTransformRule(IMidiTransformSetting service)
        {
            // This rule sorts just before the two play-M to SPI rules, so it runs ahead of them
            // even if they were added first.
            rules.Add(new details.PlayMAppendChannelTransform(service));

            return this;
        }

        /// <summary>
        /// Add play m to spi flash music transfrom rule
        /// </summary>
        /// <returns>SyntaxTransformerFacotry</returns>
        public SyntaxTransformerFactory AddPlayMToSpiPlayTransformRule(IMidiTransformSetting midiSetting, IUniqueQCodePathService uniquePathService, ISymbolBitWidthService symbolWidth)
        {
            // Unlike the second SPI play rule, this one gets the unique path service and no
            // variable container.
            this.rules.Add(new details.PlayMToSpiPlayTransform(midiSetting, uniquePathService, symbolWidth));

            return this;
        }

        /// <summary>
        /// Add play m to spi play transform2
        /// </summary>
        /// <param name="midiSetting">Midi setting</param>
        /// <param name="symbolWidth">Symbol service</param>
        /// <returns>Syntax transformer factory</returns>
        public SyntaxTransformerFactory AddPlayMToSpiPlayTransform2Rule(IMidiTransformSetting midiSetting, ISymbolBitWidthService symbolWidth)
        {
            // Gets the same shared container object as VariableDefineTransform, which sorts later.
            this.rules.Add(new details.PlayMToSpiPlayTransform2(midiSetting, symbolWidth, this.VarContainer));
            return this;
        }

        /// <summary>
        /// Stays null until the first Add method that needs the container reads VarContainer.
        /// </summary>
        private details.VariableContainer varContainer = null;

        /// <summary>
        /// Creates the container on first use. Every rule this factory gives VarContainer to then
        /// holds the same instance.
        /// </summary>
        private details.VariableContainer VarContainer
        {
            get 
            {
                if (varContainer == null)
                {
                    varContainer = new details.VariableContainer();
                }
                return varContainer; 
            }
        }

        /// <summary>
        /// Add io initial transform rule
        /// </summary>
        /// <param name="pins">Pins</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddIoInitialTransformRule(IEnumerable<Quaneno.QCode.Compiler.Pin> pins)
        {
            // AddIoInitLowTransform is first in ruleOrder, so it runs before every other rule
            // whenever this is called.
            this.rules.Add(new details.AddIoInitLowTransform(pins));
            return this;
        }

        /// <summary>
        /// Add io setting transform rule
        /// </summary>
        /// <param name="setting">Setting</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddIoSettingTransformRule(IIoSettingTransformSetting setting)
        {
            // The IO setting and IO statement rules run right after the option rules and before
            // any step rule.
            this.rules.Add(new details.IoSettingTransform(setting));
            return this;
        }

        /// <summary>
        /// Add io statement transform rule
        /// </summary>
        /// <param name="setting">Setting</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddIoStatementTransformRule(IIoStatementTransformSetting setting)
        {
            this.rules.Add(new details.IoStatementTransform(setting));
            return this;
        }

        /// <summary>
        /// Add multiply transform rule
        /// </summary>
        /// <returns></returns>
        public SyntaxTransformerFactory AddMultiplyTransformRule(ISymbolBitWidthService bitService)
        {
            // Gets the shared container and sorts first among the step rules.
            this.rules.Add(new details.MultiplyTransformRule(this.VarContainer, bitService));
            return this;
        }

        /// <summary>
        /// Add ny5 instruction to nx1 rule
        /// </summary>
        /// <param name="symbolWidth">Symbol width service</param>
        /// <returns></returns>
        public SyntaxTransformerFactory AddNY5ToNX1SpecialRule(ISymbolBitWidthService symbolWidth)
        {
            // The five rules land in three places in ruleOrder. The IR and 12-bit table rules sort
            // early among the step rules, the register tuple and delay rules sort after
            // StepPlayRegIncTransform, and the stop-insert rule sorts after
            // StepVoiceNameToPlayVTransform.
            this.rules.Add(new details.StepIrTxOldStyleTransform());
            this.rules.Add(new details.StepParameterRegTupleToVariableTransform(symbolWidth, this.VarContainer));
            this.rules.Add(new details.StepDelayReg4096Transform(symbolWidth, this.VarContainer));
            this.rules.Add(new details.StepTable12BitTo4BitTransform());
            this.rules.Add(new details.StepPlayInsertStopTransform());

            return this;
        }

        /// <summary>
        /// Add option transform rule
        /// </summary>
        /// <param name="setting">Setting</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddOptionTransformRule(IOptionTransformSetting setting)
        {
            // Both option rules take the same setting, and OptionAddTransform sorts directly
            // before OptionChangeRemoveTransform.
            this.rules.Add(new details.OptionAddTransform(setting));
            this.rules.Add(new details.OptionChangeRemoveTransform(setting));
            return this;
        }

        /// <summary>
        /// Add add background expand transform rule
        /// </summary>
        /// <returns></returns>
        public SyntaxTransformerFactory AddBackgroundExpandTransformRule()
        {
            rules.Add(new details.StepBgExpandTransform());
            return this;
        }

        /// <summary>
        /// Add remove cmd arg transform rule
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public SyntaxTransformerFactory AddRemoveCmdArgTransformRule(IRemoveCmdArgSetting setting)
        {
            // Argument removal sorts after both command-remove rules.
            rules.Add(new details.StepCmdArgRemoveTransform(setting));
            return this;
        }

        /// <summary>
        /// Add modify cmd arg rule
        /// </summary>
        /// <param name="setting">Setting</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddModifyCmdArgRule(IModifyCmdArgSetting setting)
        {
            // Argument modification sorts much later than removal: after PlayVTransform and before
            // the wave-mark rules.
            rules.Add(new details.StepCmdArgModifyTransform(setting));
            return this;
        }

        /// <summary>
        /// Add remove path transform rule
        /// </summary>
        /// <param name="setting">Remove path setting</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddRemovePathTransformRule(IRemovePathSetting setting)
        {
            rules.Add(new details.RemovePathTransform(setting));
            return this;
        }

        /// <summary>
        /// Add variable declaration transform rule
        /// </summary>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddVariableDefineTransformRule()
        {
            // VariableDefineTransform sorts after every other rule that this factory gives the
            // shared container.
            this.rules.Add(new details.VariableDefineTransform(this.VarContainer));
            return this;
        }

        /// <summary>
        /// Add step repeat expand transform rule
        /// </summary>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddRepeatExpandTransformRule(IUniqueQCodePathService uniquePath)
        {
            // Repeat expansion gets both the shared container and the unique path service.
            this.rules.Add(new details.StepRepeatExpandTransform(this.VarContainer, uniquePath));
            return this;
        }

        /// <summary>
        /// Add remove not supported sction rule
        /// </summary>
        /// <returns></returns>
        public SyntaxTransformerFactory AddSectionRemoveRule(ISectionSupportSetting setting)
        {
            this.rules.Add(new details.RemoveNotSupportSectionTransform(setting));
            return this;
        }

        /// <summary>
        /// Add play-QIO transform rule
        /// </summary>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddPlayQioTransformRule(IQioTransformSetting qio, IPlayVTransformSetting voiceSetting, IWavemarkSetting wavemarkSetting, IPinBusyLowSetting pinBusyLowSetting, ISymbolBitWidthService symbolWidth, IUniqueQCodePathService uniquePath, IPinRemappingService pinRemapping)
        {
            // One set, ordered by PlayQioMacroComparer, goes to both the play-QIO rule and the
            // macro rule. PlayQioTransform sorts first, so the macro rule runs on the set after
            // it.
            SortedSet<details.PlayQioMacro> playQioMacro = new SortedSet<details.PlayQioMacro>(new details.PlayQioMacroComparer());

            var playQio = new details.PlayQioTransform(qio, voiceSetting, uniquePath, symbolWidth, playQioMacro);
            var playQioMacroTransform = new details.PlayQioMacroTransform(playQioMacro, VarContainer, qio, voiceSetting, wavemarkSetting, pinRemapping);

            // Uses the QIO removal setting. AddOutputStateRemoveVioRule adds the same rule type
            // with the VIO setting, and the two sort to the same slot.
            var outputState = new details.OutputStateTransform(new details.OutputStateRemoveQioSetting(), pinBusyLowSetting);
            
            // AddPlayVTransformRule also adds StepVoiceNameToPlayVTransform, so calling both
            // methods puts two instances of it in the list.
            this.rules.Add(new details.StepVoiceNameToPlayVTransform(voiceSetting));
            this.rules.Add(playQio);
            this.rules.Add(playQioMacroTransform);
            this.rules.Add(outputState);
            return this;
        }

        /// <summary>
        /// Add play-v transform rule
        /// </summary>
        /// <returns></returns>
        public SyntaxTransformerFactory AddPlayVTransformRule(IQioTransformSetting qio, IPlayVTransformSetting voiceSetting, ISymbolBitWidthService symbolWidth)
        {
            // PlayVTransform sorts after the play-QIO and output-state rules and before
            // StepCmdArgModifyTransform.
            this.rules.Add(new details.StepVoiceNameToPlayVTransform(voiceSetting));
            var playv = new details.PlayVTransform(voiceSetting, symbolWidth, this.VarContainer);
            rules.Add(playv);
            return this;
        }

        /// <summary>
        /// Add comment to note transform rule
        /// </summary>
        /// <param name="setting">Comment setting</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddCommentTransformRule(ICommentSetting setting)
        {
            // CommentTransform runs in the closing group, after the variable, SPI and MIDI rules.
            this.rules.Add(new details.CommentTransform(setting));
            return this;
        }
        

        /// <summary>
        /// Add section sentence to macro rule
        /// </summary>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddSectionSentenceToMacroRule()
        {
            this.rules.Add(new details.SectionSentenceToMacroTransform());
            return this;
        }

        /// <summary>
        /// Pretty format rule
        /// </summary>
        /// <param name="maxCharInLine">Max allow char in line</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddPrettyFormatRule(int maxCharInLine)
        {

            // RefactoryStepDelayAddUnitTransform is second in ruleOrder, so it runs near the very
            // start even though it is added with the format rules.
            this.rules.Add(new details.RefactoryStepDelayAddUnitTransform());
            this.rules.Add(new details.PrettyFormatSectionName());
            // Added second, but it sorts fifth among the format rules, after section name, IO
            // statement order, tab-to-space and state alignment.
            this.rules.Add(new details.PrettyFormatSectionOrder());
            this.rules.Add(new details.PrettyFormatIoStatementOrder());
            this.rules.Add(new details.PrettyFormatOptionAlignment());
            this.rules.Add(new details.PrettyFormatTabToSpace());
            this.rules.Add(new details.PrettyFormatStateStatementAlignment());
            // Only the wrapping rule gets the line width, and it runs second to last.
            this.rules.Add(new details.PrettyFormatLineWrapping(maxCharInLine));
            this.rules.Add(new details.PrettyFormatNewLineBeforeEachSection());
            return this;
        }

        /// <summary>
        /// Add old voice command transform rule
        /// </summary>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddOldVoiceCommandTransformRule()
        {
            this.rules.Add(new details.StepOldVoiceCommandTransform());
            return this;
        }
        
        /// <summary>
        /// Add remove state mark
        /// </summary>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddOutputStateRemoveVioRule(IPinBusyLowSetting busyLow)
        {
            this.rules.Add(new details.OutputStateTransform(new details.OutputStateRemoveVioSetting(), busyLow));
            return this;
        }

        /// <summary>
        /// Add remove cmd transform
        /// </summary>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddRemoveCmdTransformRule(IRemoveCmdSetting setting)
        {
            // Both removal rules share the setting. AddWaveMarkToActionMarkRule also calls this
            // method, so using both adds a second pair of these types.
            this.rules.Add(new details.StepCmdRemove1Transform(setting));
            this.rules.Add(new details.StepCmdRemove2Transform(setting));
            
            return this;
        }

        /// <summary>
        /// Add register increase transform rule
        /// </summary>
        /// <returns>SyntaxTransformerFacotry</returns>
        public SyntaxTransformerFactory AddRegisterIncTransformRule(ISymbolBitWidthService symbolWidth)
        {
            // The register increment rule also gets the shared container.
            this.rules.Add(new details.StepPlayRegIncTransform(this.VarContainer, symbolWidth));
            
            return this;
        }

        /// <summary>
        /// Add file replace rule
        /// </summary>
        /// <param name="filemapping">File mapping</param>
        /// <returns></returns>
        public SyntaxTransformerFactory AddFileReplaceRule(IDictionary<string, string> filemapping)
        {
            // FileReplaceRule is the last rule before the format group.
            this.rules.Add(new details.FileReplaceRule(filemapping));
            return this;
        }

        /// <summary>
        /// Add output step rule
        /// </summary>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddOutputStepRule(IEnumerable<PinName> bidirPins, ISymbolResolver resolver)
        {
            // OutputStepTransform runs after all the step rules and before the IO remapping group.
            this.rules.Add(new details.OutputStepTransform(bidirPins, resolver));
            return this;
        }

        /// <summary>
        /// Add insert path step rule
        /// </summary>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddInsertStepRule(IAddStepSetting setting)
        {
            this.rules.Add(new details.InsertPathStepTransform(setting));
            
            return this;
        }

        /// <summary>
        /// Add output state remove fd rule
        /// </summary>
        /// <param name="defaultHigh">Default to high or low</param>
        public SyntaxTransformerFactory AddOutputStateRemoveFdRule(bool defaultHigh)
        {
            // The flag goes straight to the rule, which sorts just after port-to-pin remapping.
            this.rules.Add(new details.OutputStateRemoveFdTransform(defaultHigh));
            return this;
        }

        /// <summary>
        /// Add midi channel transform rule
        /// </summary>
        /// <param name="setting">Setting</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddMidiChannelRule(IMidiChannelTransformSetting setting)
        {
            this.rules.Add(new details.MidiChannelTransform(setting));
            return this;
        }

        /// <summary>
        /// Add pin remapping rule
        /// </summary>
        /// <param name="remapping">Pin remapping service</param>
        /// <param name="inputStateSetting">Input state remapping setting</param>
        /// <param name="outputStateSetting">Output state remapping setting</param>
        /// <param name="tmpRegService">Temporary register service</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddPinRemappingRule(IPinRemappingService remapping, IInputStateRemappingSetting inputStateSetting, IOutputStateRemappingSetting outputStateSetting, ITemporaryRegisterService tmpRegService)
        {
            // These five rules land in two places in ruleOrder. Port-to-register and port-to-pin
            // run after OutputStepTransform, while input-state, output-state and pin-to-pin
            // remapping run after the mark rename rule. Four of them receive the same remapping
            // service.
            this.rules.Add(new details.IoRemappingPortToRegisterTransform(tmpRegService));
            this.rules.Add(new details.IoRemappingPortToPinTransform(remapping));
            this.rules.Add(new details.IoRemappingPinToPinTransform(remapping));
            this.rules.Add(new details.IoRemappingInputStateTransform(inputStateSetting, remapping));
            this.rules.Add(new details.IoRemappingOutputStateTransform(outputStateSetting, remapping));
            return this;
        }

        /// <summary>
        /// Add replace action file rule
        /// </summary>
        /// <param name="fileMapping">Mapping</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddReplaceActionFileRule(SortedDictionary<string, string> fileMapping)
        {
            this.rules.Add(new details.ReplaceActionFileTransform(fileMapping));
            return this;
        }

        /// <summary>
        /// Add wave mark to action rule
        /// </summary>
        /// <param name="setting">Wave mark setting</param>
        /// <param name="waveMarkNameList">Wave mark name</param>
        /// <param name="actionMarkNameList">Action mark name</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddWaveMarkToActionMarkRule(IWavemarkSetting setting, IEnumerable<string> waveMarkNameList, IEnumerable<string> actionMarkNameList)
        {
            // Adds four kinds of rules: wave-mark handling, conversion, a pair of command-remove
            // rules built from the action mark names, and a rename rule built from the wave mark
            // names. The handler sorts before StepVoiceNameToPlayVTransform.
            this.rules.Add(new details.WavemarkHandlerTransform(setting, this.VarContainer));
            this.rules.Add(new details.WaveMarkToActionMarkTransform());
            
            // Goes through AddRemoveCmdTransformRule, so it adds both command-remove rules, which
            // run early among the step rules, well before the conversion rule.
            this.AddRemoveCmdTransformRule(new details.RemoveActionMarkStateCmdSetting(actionMarkNameList));
            
            this.rules.Add(new details.MarkStateRenameTransform(new WaveMarkToActionMarkRenameAlgorithm(waveMarkNameList)));
            return this;
        }

        /// <summary>
        /// Add remove section setting
        /// </summary>
        /// <param name="sections">Sections</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddRemoveSectionContentTransformRule(params SectionId[] sections)
        {
            // The rule's Add receives the sections and its return value is what gets stored. A
            // call with no arguments passes an empty array.
            this.rules.Add(new details.RemoveSectionContentTransform().Add(sections));
            return this;
        }

        /// <summary>
        /// Add spi flash verify
        /// </summary>
        /// <param name="spiPrjFileName">Spi project file name</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddSpiFlashTransformRule(string spiPrjFileName)
        {
            // The setting is built here with only the project file name set.
            var setting = new details.SpiFlashTransformSetting();
            setting.SpiPrjName = spiPrjFileName;
            this.rules.Add(new details.SpiFlashTransform(setting));

            return this;
        }

        /// <summary>
        /// Add play v channel remapping rule
        /// </summary>
        /// <param name="map">Map</param>
        /// <returns>SyntaxTransformerFactory</returns>
        public SyntaxTransformerFactory AddPlayVChannelRemappingRule(Dictionary<int, int> map)
        {
            // Channel remapping opens the play group, ahead of the play-M rules.
            this.rules.Add(new details.PlayVChannelRemappingTransform(map));
            return this;
        }

        /// <summary>
        /// Symbol port expand remapping
        /// </summary>
        /// <param name="setting">Symbol port expand setting</param>
        /// <returns></returns>
        public SyntaxTransformerFactory AddSymbolPortExpandTransformRule(ISymbolPortExpandSetting setting)
        {
            // Symbol-to-port expansion sorts just before the port-to-register and port-to-pin
            // rules from AddPinRemappingRule.
            this.rules.Add(new details.IoRemappingSymbolToPortTransform(setting));
            return this;
        }
        #endregion

        /// <summary>
        /// Stays unsorted until CreateTransformer runs and is never cleared, so rules added between
        /// calls accumulate.
        /// </summary>
        private List<details.SyntaxTransformRule> rules = new List<details.SyntaxTransformRule>();
    }
}
