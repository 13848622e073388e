/*
 * Holds the whole program model for the NY9T compiler. This includes keyed collections of symbols,
 * tables, paths, macros, subroutines, input/output states, asm blocks and labels, along with
 * action files, register bookkeeping, chip options and section locations. postParsing settles the
 * chip profile, then reserves and allocates special-purpose I/O pins. validate checks option and
 * pin rules into an error collector. CheckLabelExists looks a name up across every collection, and
 * Accept walks paths, macros, subroutines, sentences and action files with a visitor. CanCodeGen
 * reads the shared Messages collector, so Messages must be assigned before it is queried.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.CodeGen;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.NY9T.Parse;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Preprocessor;
using Quaneno.QCode.Syntax;
using Quaneno.Signal;
using MicronBodyType = Quaneno.Core.MaskRomId;
using Quaneno.QCode.Compiler.NY9T.Parse.Register;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
	internal class QCodeProgram : IQCodeProgram, IMessageProgram
	{

		public QCodeElementCollection<NY9TQCodeSymbol> Symbols { get; private set; } = new QCodeElementCollection<NY9TQCodeSymbol> ();

		public QCodeElementCollection<NY9TQCodeTable> Tables { get; private set; } = new QCodeElementCollection<NY9TQCodeTable> ();

		public QCodeElementCollection<NY9TQCodePath> Paths { get; private set; } = new QCodeElementCollection<NY9TQCodePath> ();

		public QCodeElementCollection<NY9TQCodeBgPath1> Bg1Paths { get; private set; } = new QCodeElementCollection<NY9TQCodeBgPath1> ();

		public QCodeElementCollection<NY9TQCodeBgPath2> Bg2Paths { get; private set; } = new QCodeElementCollection<NY9TQCodeBgPath2> ();

		public QCodeElementCollection<IQCodeMarkState> ActionMarkStates = new QCodeElementCollection<IQCodeMarkState> ();

		public QCodeElementCollection<QCodeMacro> Macros { get; private set; } = new QCodeElementCollection<QCodeMacro> ();

		public QCodeElementCollection<QCodeSentence> Sentences { get; private set; } = new QCodeElementCollection<QCodeSentence> ();

		public QCodeElementCollection<QCodeSubroutine> Subroutines { get; private set; } = new QCodeElementCollection<QCodeSubroutine> ();

		public QCodeElementCollection<QCodeInputState> InputStates { get; private set; } = new QCodeElementCollection<QCodeInputState> ();

		public QCodeElementCollection<QCodeOutputState> OutputStates { get; private set; } = new QCodeElementCollection<QCodeOutputState> ();

		public QCodeElementCollection<NY9TQCodeAsm> Asms { get; private set; } = new QCodeElementCollection<NY9TQCodeAsm> ();

		public QCodeElementCollection<QCodeLabel> Labels { get; private set; } = new QCodeElementCollection<QCodeLabel> ();

		public ActionIoModel AioSection = new ActionIoModel ();
		public List<string> actionLabelTempList = new List<string> ();
		/// <summary>
		/// Keys are matched case-sensitively by the default comparer, and CheckLabelExists looks
		/// names up lower-cased, so only lower-case keys are found there.
		/// </summary>
		public Dictionary<string, NY9TQCodeActionFile> ActionFileList = new Dictionary <string, NY9TQCodeActionFile> ();
		internal bool IsDebugMode = true;
		internal int MaxActionMark = -1;
		internal int melodyTimebase = 4;
		internal List<int> actionChannels = new List<int> ();
		/// <summary>
		/// One loop flag for each of eight entries, all false at start.
		/// </summary>
		internal bool[] ActionLoop = new bool[8];
		internal List<int> trValues = new List<int> ();
		internal List<MicronPort> keyPortValues = new List<MicronPort> ();
		internal List<IQCodeElement> validatedElemenets = new List<IQCodeElement> ();
		internal List<Register> Registers = new List<Register> ();
		internal List<Register> Registers8Bit = new List<Register> ();
		/// <summary>
		/// Sorted dictionaries, so iterating them yields pages and contexts in ascending key order.
		/// </summary>
		internal SortedDictionary<RegisterPage, int> RegisterPages = new SortedDictionary<RegisterPage, int> ();
		internal SortedDictionary<int, PageRegisterContext> registerContexts = new SortedDictionary<int, PageRegisterContext> ();
		internal Dictionary<string, Register> registerMap = new Dictionary<string, Register>();
		internal int maxRegister = -1;
		internal bool hasStopV;
		internal int DebounceUnit;
		internal int maxCh;
		internal int InstrumentCount;
		internal int maxMelodyMarkPathCount;
		internal int maxNoteOnCh;

		public QCodeProgram ()
		{
			// StepIdCounter is reset through its type, so creating a program restarts step
			// numbering for every step made afterwards.
			StepIdCounter.ResetId ();
		}

		/// <summary>
		/// Must be set before readActionLabels, InterruptCheck or a failing postParsing run,
		/// because each of them dereferences it without a null check.
		/// </summary>
		private BuildEnvironment context;
		public BuildEnvironment Context {
			get { return context; }
			set { context = value; }
		}

		ProgramConfig config = new ProgramConfig { };
		public ProgramConfig Config {
			get {return config; }
		}

		/// <summary>
		/// Records where each section was declared; setting the same id again overwrites the
		/// earlier location.
		/// </summary>
		Dictionary<SectionId, ITextLocation> sectionLocations = new Dictionary<SectionId, ITextLocation> { };

		public void SetSectionLocation(SectionId id, ITextLocation location) {
			sectionLocations [id] = location;
		}

		/// <summary>
		/// Missing sections yield NO_LOCATION instead of null, so callers can attach errors without
		/// checking first.
		/// </summary>
		public ITextLocation GetSectionLocation(SectionId id)
		{
			if (sectionLocations.ContainsKey (id)) {
				return sectionLocations [id];
			} else {
				return Location.NO_LOCATION;
			}
		}

		public bool SectionExists(SectionId id) {
			return sectionLocations.ContainsKey (id);
		}

		QCodeOption option = new QCodeOption ();
		public QCodeOption Option {
			get { return option; }
		}

		public IMaskRom Body {
			get { return option.Body; }
		}

		public string Client {
			get { return option.Client;  }
		}

		/// <summary>
		/// Null until postParsing looks up the profile for the option's chip series.
		/// </summary>
		ChipProfile profile;
		public ChipProfile Profile {
			get { return profile; }
		}



		/// <summary>
		/// Core file names start empty and their locations start as NO_LOCATION until they are
		/// assigned from outside.
		/// </summary>
		string core_main = "";
		public string CoreMainFileName {
			get { return core_main; }
			set { core_main = value; }
		}
		string core_command = "";
		public string CoreCommandFileName {
			get { return core_command; }
			set { core_command = value; }
		}
		string core_function = "";
		public string CoreFunctionFileName {
			get { return core_function; }
			set { core_function = value; }
		}
		string core_call = "";
		public string CoreCallFileName {
			get { return core_call; }
			set { core_call = value; }
		}
		string core_decoder = "";
		public string CoreDecoderFileName {
			get { return core_decoder; }
			set { core_decoder = value; }
		}

		string core_ram = "";
		public string CoreRamFileName {
			get { return core_ram; }
			set { core_ram = value; }
		}

		ITextLocation coreMainLoc = Location.NO_LOCATION;
		public ITextLocation CoreMainLocation {
			get {return coreMainLoc; }
			set { coreMainLoc = value; }
		}

		ITextLocation coreCommandLoc = Location.NO_LOCATION;
		public ITextLocation CoreCommandLocation {
			get {return coreCommandLoc; }
			set { coreCommandLoc = value; }
		}

		ITextLocation coreFunctionLoc = Location.NO_LOCATION;
		public ITextLocation CoreFunctionLocation {
			get {return coreFunctionLoc; }
			set { coreFunctionLoc = value; }
		}

		ITextLocation coreCallLoc = Location.NO_LOCATION;
		public ITextLocation CoreCallLocation {
			get {return coreCallLoc; }
			set { coreCallLoc = value; }
		}

		ITextLocation coreDecoderLoc = Location.NO_LOCATION;
		public ITextLocation CoreDecoderLocation {
			get {return coreDecoderLoc; }
			set { coreDecoderLoc = value; }
		}

		ITextLocation coreRamLoc = Location.NO_LOCATION;
		public ITextLocation CoreRamLocation {
			get {return coreRamLoc; }
			set { coreRamLoc = value; }
		}

		internal NY9TQCodeTouchkeyFile TouchkeyFile{ get; set;}



		/// <summary>
		/// Must be assigned before CanCodeGen is read, since Any on a null sequence throws.
		/// </summary>
		public MessageCollector Messages { get; set; }


		INY9TIoInfo ioPinMapping;
		public INY9TIoInfo IOPinMapping {
			get { return ioPinMapping; }
			set { ioPinMapping = value; }
		}

		/// <summary>
		/// False once any message is an error; lesser severities still allow code generation.
		/// </summary>
		public bool CanCodeGen {
			get { return !this.Messages.Any (msg => msg.Severity == Quaneno.Core.MessageSeverity.Error); }
		}

		public int ActionFileCount
		{
			get{ return ActionFileList.Count; }
		}

		/// <summary>
		/// Scans each action file's labels, comparing against str upper-cased, and stops at the
		/// first hit. For example, "walk" matching label "WALK" sets symbolname to "WALK" and
		/// indexname to "walk". When nothing matches, both ref values are left untouched and false
		/// is returned.
		/// </summary>
		public bool FindActionFileVioSymbol(string str, ref string symbolname, ref string indexname)
		{
			foreach (var v in this.ActionFileList)
			{
				for (int j = 0; j < v.Value.Labels.Count; j++)
				{
					if (v.Value.Labels[j].Label == str.ToUpper())
					{
						symbolname = v.Value.Labels[j].Label;
						indexname = str;
						return true;
					}
				}
			}
			return false;
		}

		public bool FindActionLabels(string str)
		{
			// The query is upper-cased because readActionLabels stores labels upper-cased.
			return actionLabelTempList.Contains(str.ToUpper());
		}

		public void readActionLabels(string filename)
		{
			VioFile vio = new VioFile();
			// The name is resolved through the build context; if the resolved file does not exist,
			// nothing is loaded and no error is raised.
			string avar_file = this.Context.FindUserFile(filename);
			if (File.Exists(avar_file))
			{
				vio.Load(avar_file);
				foreach (IChannel c in vio.Channels)
				{
					if (!actionLabelTempList.Contains(c.Label))
					{
						actionLabelTempList.Add(c.Label.ToUpper());
					}
				}
			}
		}

		/// <summary>
		/// Option checks run first. For a VPK1 body, exactly one pin must carry TOUCH usage, so
		/// zero or two touch pins both add NoSpecifiedPinUsage. The error is placed at the CHIP
		/// section when one was declared.
		/// </summary>
		public void validate(IErrorCollect ec)
		{
			this.Option.validate(ec, this);
			if (this.Option.Body.Id == MicronBodyType.VPK1) {
				// ioPinMapping must already exist here, which postParsing ensures by creating a
				// default setting when none was given.
				if (this.ioPinMapping.Pins.Count (o => o.Usage == NY9TSpecialUsage.TOUCH) != 1) {
					ec.Add (this.SectionExists(Quaneno.QCode.SectionId.CHIP) == true ? this.sectionLocations[Quaneno.QCode.SectionId.CHIP] : Location.NO_LOCATION, QCodeErrorId.NoSpecifiedPinUsage);
				}
			}
		}

		/// <summary>
		/// Validates each Step in the path, sending errors to the provider's error collector. It
		/// returns true whatever those checks report, so callers must read the collector to learn
		/// of failures.
		/// </summary>
		public bool InterruptCheck(NY9TQCodePath path)
		{
			var provider = this.context.ServiceProvider;
			var ec = provider.GetService<IErrorCollect> ();
			foreach (var step in path.Steps.OfType<Step> ()) {
				step.validate (ec, provider);
			}
			return true;
		}

		/// <summary>
		/// The order is: load the profile, pick the special pin policy for the body, create a
		/// default pin setting if none exists, reserve the reset pin and every option-named pin,
		/// set the target body, then allocate. Any exception in this block is recorded as an error
		/// carrying its stack trace. option.postParsing still runs afterwards.
		/// </summary>
		public void postParsing()
		{
			this.profile = ChipProfile.GetProfile (this.option.ChipSeries);

			try {
				var provider = SpecialPinPolicyFactory.GetBy (this.option.Body);
				if (this.IOPinMapping == null) {
					this.IOPinMapping = new NY9TIoSetting ();
				}
				if (this.option.IsOptionSet(OptionId.Reset)) {
					// The reset pin is not named by the option itself, so the policy's default pin
					// for RESET is reserved.
					ioPinMapping.ReservePin(NY9TSpecialUsage.RESET, provider.DefaultPinFor(NY9TSpecialUsage.RESET));
				}
				// Each of these options carries a pin name as its value; the switch maps it to the
				// special usage of the same name before reserving that pin.
				var optionids = new OptionId[] {
					OptionId.SC_IR_DATA, OptionId.SC_NY3_DATA, OptionId.SC_NY3_RESET, OptionId.SC_SPI_CLOCK, OptionId.SC_SPI_DATA,
					OptionId.SC_PIN1, OptionId.SC_PIN2, OptionId.SC_PIN3 };
				foreach (var optionid in optionids) {
					if (this.option.IsOptionSet(optionid)) {
						var pinName = (Quaneno.QCode.PinName)this.option.GetValue (optionid);
						var specialName = Quaneno.QCode.SpecialUsage.NONE;
						switch(optionid) 
						{
						case OptionId.SC_IR_DATA: specialName = NY9TSpecialUsage.SC_IR_DATA; break;
						case OptionId.SC_NY3_DATA: specialName = NY9TSpecialUsage.SC_NY3_DATA; break;
						case OptionId.SC_NY3_RESET: specialName = NY9TSpecialUsage.SC_NY3_RESET; break;
						case OptionId.SC_SPI_CLOCK: specialName = NY9TSpecialUsage.SC_SPI_CLOCK; break;
						case OptionId.SC_SPI_DATA: specialName = NY9TSpecialUsage.SC_SPI_DATA; break;
						case OptionId.SC_PIN1: specialName = NY9TSpecialUsage.SC_PIN1; break;
						case OptionId.SC_PIN2: specialName = NY9TSpecialUsage.SC_PIN2; break;
						case OptionId.SC_PIN3: specialName = NY9TSpecialUsage.SC_PIN3; break;
						default: break;
						}
						this.IOPinMapping.ReservePin (specialName, pinName);
					}
				} 
				// Allocation runs only after all reservations and the target body are in place.
				this.ioPinMapping.TargetBody = this.option.Body as IMicronMaskRom;
				this.ioPinMapping.Allocate();
			}
			catch(Exception ex) {
				var ec = this.context.ServiceProvider.GetService<IErrorCollect>();
				ec.Add(Location.NO_LOCATION, QCodeErrorId.Error, ex.StackTrace);
			}
			this.option.postParsing(this);
		}

		/// <summary>
		/// The text is lower-cased once and checked against every collection in turn, returning at
		/// the first hit. AioSection configs and the internal files of action files are compared
		/// ignoring case, so "Walk" matches a config labelled "WALK".
		/// </summary>
		public bool CheckLabelExists(string text)
		{
			var label = text.ToLower();
			if (ActionFileList.ContainsKey(label))
				return true;
			if (ActionMarkStates.ContainsKey(label))
				return true;
			if (this.AioSection.Configs.Any(c => string.Compare(label, c.Label, true) == 0))
				return true;
			if (this.Asms.ContainsKey(label))
				return true;
			if (Bg1Paths.ContainsKey(label))
				return true;
			if (Bg2Paths.ContainsKey(label))
				return true;
			if (InputStates.ContainsKey(label))
				return true;
			if (this.Labels.ContainsKey(label))
				return true;
			if (this.Macros.ContainsKey(label))
				return true;
			if (OutputStates.ContainsKey(label))
				return true;
			if (this.Paths.ContainsKey(label))
				return true;
			if (this.Sentences.ContainsKey(label))
				return true;
			if (this.Subroutines.ContainsKey(label))
				return true;
			if (this.Symbols.ContainsKey(label))
				return true;
			if (this.Tables.ContainsKey(label))
				return true;
			foreach (var file in ActionFileList) {
				foreach (var internalFile in file.Value.InternalFiles) {
					if (String.Compare (internalFile.Key, label, true) == 0) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Visits in a fixed order: foreground paths, Bg1 paths, Bg2 paths, macros, subroutines,
		/// sentences, then action files. Symbols, tables, states, asm blocks and labels are not
		/// visited.
		/// </summary>
		public void Accept(IQCodeModelVisitor visitor)
		{
			foreach (var path in this.Paths.Values) {
				path.Accept (visitor);
			}
			foreach (var path in this.Bg1Paths.Values) {
				path.Accept (visitor);
			}
			foreach (var path in this.Bg2Paths.Values) {
				path.Accept (visitor);
			}
			foreach (var path in this.Macros.Values) {
				path.Accept (visitor);
			}
			foreach (var path in this.Subroutines.Values) {
				path.Accept (visitor);
			}
			foreach (var path in this.Sentences.Values) {
				path.Accept (visitor);
			}
			foreach (var path in this.ActionFileList) {
				path.Value.Accept (visitor);
			}
		}

	}
}
