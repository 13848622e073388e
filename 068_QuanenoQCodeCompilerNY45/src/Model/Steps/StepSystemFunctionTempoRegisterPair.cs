/*
 * Tempo, read-tempo, pause-voice and resume-voice steps for the NY45 compiler, each driven through
 * the same three passes. collectInformation records in the shared IProgramConfig which features
 * and channels the program uses. validate adds errors, warnings and notes to IErrorCollect based
 * on the chip options and those config flags. codegen turns the step into one NyasmCommand. All
 * six classes list the 16-bit family and the GB/GBC group as forbidden paths, and each step
 * reports or handles those targets itself.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Interfaces;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	/// <summary>
	/// Tempo step with a literal tempo value, which is turned into a timer divisor through
	/// TempoTable when code is generated.
	/// </summary>
	internal class StepSystemFunctionTempoData: StepSystemFunction, IUsageRestrictedStep
	{
		// tempo value -> timer divisor
		static readonly Dictionary<int, int> TempoTable = new Dictionary<int, int> {
			{16, 76}, {17, 72}, {18, 68}, {19, 64}, {20, 61}, {21, 58}, {22, 55}, {23, 53},
			{24, 51}, {25, 49}, {26, 47}, {27, 45}, {28, 44}, {29, 42}, {30, 41}, {31, 39},
			{32, 38}, {33, 37}, {34, 36}, {35, 35}, {36, 34}, {37, 33}, {38, 32}, {39, 31},
			{40, 31}, {41, 30}, {42, 29}, {43, 28}, {44, 28}, {45, 27}, {46, 27}, {47, 26},
			{48, 25}, {49, 25}, {50, 24}, {51, 24}, {52, 23}, {53, 23}, {54, 23}, {55, 22},
			{56, 22}, {57, 21}, {58, 21}, {59, 21}, {60, 20}, {62, 20}, {64, 19}, {66, 18},
			{68, 18}, {70, 17}, {72, 17}, {74, 16}, {76, 16}, {78, 16}, {80, 15}, {82, 15},
			{84, 15}, {86, 14}, {88, 14}, {90, 14}, {93, 13}, {100, 12}, {103, 12}, {106, 12},
			{110, 11}, {114, 11}, {118, 10}, {120, 10}, {126, 10}, {130, 9}, {135, 9}, {140, 9},
			{145, 8}, {150, 8}, {160, 8}, {170, 7}, {180, 7}, {190, 6}, {200, 6}, {210, 6},
			{220, 6}, {235, 5}, {250, 5}, {267, 5}, {286, 4}, {300, 4}, {308, 4}, {333, 4},
			{364, 3}, {440, 3}, {444, 3}, {500, 2}
		};

		/// <summary>
		/// Raw tempo from the source, stored without any check; validate is what rejects values
		/// missing from TempoTable.
		/// </summary>
		int value;

		/// <summary>
		/// Location is kept so that every diagnostic this step adds in validate points back at the
		/// source text.
		/// </summary>
		public StepSystemFunctionTempoData(ITextLocation location, int value)
		{
			Location = location;
			this.value = value;
		}

		/// <summary>
		/// Marks the program as using tempo even when the value is later rejected, so the flag
		/// depends only on the step being present.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			var config = provider.GetService<IProgramConfig>();
			config.hasTempo = true;
		}

		/// <summary>
		/// The three checks are independent and do not return early, so one step can report the
		/// platform note, the unknown-tempo error and the PlayM warning together.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			IProgramConfig config = provider.GetService<IProgramConfig>();
			IOptionService opt = provider.GetService<IOptionService>();

			// TMP_I001 is raised for the same targets listed in ForbiddenPaths.
			if (opt.ChipFamily == ChipFamily.__16BIT || opt.ChipGroup == ChipGroup.GB_GBC){
				ec.Add(this.Location, QCodeErrorId.TMP_I001);
			}

			// Keys run one by one from 16 to 60 but are sparse above that, so a value such as 61
			// or 95 fails here with TMP_E001 even though nearby values exist.
			if (!TempoTable.ContainsKey(value)){
				ec.Add(this.Location, QCodeErrorId.TMP_E001);
			}

			// Warns with TM_W002 when none of the nine PlayM, PlayMR or PlayMS flags for Fg, Bg1
			// and Bg2 is set; it sees only the flags already in the shared config when validate
			// runs.
			if (!(config.hasFgPlayM || 
			      config.hasFgPlayMR || 
			      config.hasFgPlayMS || 
			      config.hasBg1PlayM || 
			      config.hasBg1PlayMR || 
			      config.hasBg1PlayMS ||
			      config.hasBg2PlayM ||
			      config.hasBg2PlayMR ||
			      config.hasBg2PlayMS)){
				ec.Add(this.Location, QCodeErrorId.TM_W002, "PlayM");
			}
		}

		/// <summary>
		/// Emits Tempo with the divisor split into two 4-bit nibbles, low nibble first.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			int divisor;
			// A tempo missing from the table produces divisor 0, so the command becomes Tempo 0, 0
			// rather than failing.
			if (!TempoTable.TryGetValue(value, out divisor)){
				divisor = 0;
			}
			// Worked example: tempo 16 gives divisor 76, which is 0x4C, so the arguments are 12
			// and 4; tempo 120 gives 10, so they are 10 and 0. Only 8 bits are emitted, which
			// covers every divisor in the table, since the largest is 76.
			return new NyasmCommand("Tempo", new INyasmExpression[] {CodegenHelper.AsExpression(divisor & 15), CodegenHelper.AsExpression((divisor >> 4) & 15)});
		}

		/// <summary>
		/// Targets on which this step may not be used; they match the chip checks in validate.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenPaths {
			get { 
				return new PathType[] {
					PathType._16BIT,
					PathType.GB_GBC
				};
			}
		}
	}


	/// <summary>
	/// Tempo step whose value comes from two 16-bit register operands, emitted as Tempo_R.
	/// </summary>
	internal class StepSystemFunctionTempoRegisterPair: StepSystemFunction, IUsageRestrictedStep
	{
		Operand op1;

		public Operand Op1 {
			get {
				return op1;
			}
			set {
				op1 = value;
			}
		}

		Operand op2;

		public Operand Op2 {
			get {
				return op2;
			}
			set {
				op2 = value;
			}
		}
		
		public StepSystemFunctionTempoRegisterPair(): base()
		{
		}
		
		/// <summary>
		/// Both operands go to the operand service before hasTempo is set.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			IOperandService operand = provider.GetService<IOperandService>();
			var config = provider.GetService<IProgramConfig>();
			
			operand.findOperand(op1);
			operand.findOperand(op2);

			config.hasTempo = true;

		}
		
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{

			IProgramConfig config = provider.GetService<IProgramConfig>();
			IOptionService opt = provider.GetService<IOptionService>();

			// Requires exactly two operands, each of type Register16; the array passes op2 before
			// op1.
			ParameterRules.Apply(ParameterRules.Count(
			                   	ParameterRules.OfType(
			                   		SymbolType.Register16
			                   	), 2), 
			                   new Operand[]{
			                   	op2,
			                   	op1
			                   }).PopulateTo(ec);

			// TMP_I001 is a note for the forbidden targets, and validation continues after it.
			if (opt.ChipFamily == ChipFamily.__16BIT || opt.ChipGroup == ChipGroup.GB_GBC){
				ec.Add(this.Location, QCodeErrorId.TMP_I001);
			}

			// Same PlayM warning as the literal-tempo step.
			if (!(config.hasFgPlayM || 
			      config.hasFgPlayMR || 
			      config.hasFgPlayMS || 
			      config.hasBg1PlayM || 
			      config.hasBg1PlayMR || 
			      config.hasBg1PlayMS ||
			      config.hasBg2PlayM ||
			      config.hasBg2PlayMR ||
			      config.hasBg2PlayMS)){
				ec.Add(this.Location, QCodeErrorId.TM_W002, "PlayM");
			}

		}
		


		/// <summary>
		/// Looks up each operand's register by name and emits page, name, page, name in op1, op2
		/// order, so the back end gets each register's page next to it.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			IRegisterService regsrv = provider.GetService<IRegisterService>();
			IOptionService opt = provider.GetService<IOptionService>();


			Register reg1 = regsrv.GetRegisterByName(op1.RegisterValue);
			Register reg2 = regsrv.GetRegisterByName(op2.RegisterValue);
			return new NyasmCommand("Tempo_R", new INyasmExpression[] {CodegenHelper.AsPageExpression(reg1.Page), CodegenHelper.AsExpression(op1.RegisterValue), CodegenHelper.AsPageExpression(reg2.Page), CodegenHelper.AsExpression(op2.RegisterValue)});
		}

		protected override IEnumerable<PathType> ForbiddenPaths {
			get { 
				return new PathType[] {
					PathType._16BIT,
					PathType.GB_GBC
				};
			}
		}
	}


	/// <summary>
	/// Tempo step taking a single operand, which validate requires to be Register8; codegen still
	/// emits the same four-argument Tempo_R as the register-pair step.
	/// </summary>
	internal class StepSystemFunctionTempoRegister8: StepSystemFunction, IUsageRestrictedStep
	{
		Operand op;

		public Operand Op {
			get {
				return op;
			}
			set {
				op = value;
			}
		}

		public StepSystemFunctionTempoRegister8()
		{
			
		}
		
		/// <summary>
		/// Marks the operand as used and the program as using tempo.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			var operand = provider.GetService<IOperandService>();
			var config = provider.GetService<IProgramConfig>();
			
			operand.findOperand(op);

			config.hasTempo = true;
		}

		
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{

			IProgramConfig config = provider.GetService<IProgramConfig>();
			IOptionService opt = provider.GetService<IOptionService>();

			// Applies only the Register8 type rule to the single operand, with no count rule.
			ParameterRules.Apply(
			                   	ParameterRules.OfType(
			                   		SymbolType.Register8
			                   	), 
			                   new Operand[]{
			                   	op
			                   }).PopulateTo(ec);
			
			// Same platform note and PlayM warning as the other tempo steps.
			if (opt.ChipFamily == ChipFamily.__16BIT || opt.ChipGroup == ChipGroup.GB_GBC){
				ec.Add(this.Location, QCodeErrorId.TMP_I001);
			}

			if (!(config.hasFgPlayM || 
			      config.hasFgPlayMR || 
			      config.hasFgPlayMS || 
			      config.hasBg1PlayM || 
			      config.hasBg1PlayMR || 
			      config.hasBg1PlayMS ||
			      config.hasBg2PlayM ||
			      config.hasBg2PlayMR ||
			      config.hasBg2PlayMS)){
				ec.Add(this.Location, QCodeErrorId.TM_W002, "PlayM");
			}

		}

		/// <summary>
		/// Derives two register names by appending suffixes to the operand's name.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			IRegisterService regsrv = provider.GetService<IRegisterService>();
			IOptionService opt = provider.GetService<IOptionService>();


			// Lookup uses lowercase "h" and "l", but the emitted names use uppercase "H" and "L".
			// For an operand named "x" it looks up "xh" and "xl" and emits pages for those along
			// with the names "xH" and "xL".
			Register H = regsrv.GetRegisterByName(op.RegisterValue + "h");
			Register L = regsrv.GetRegisterByName(op.RegisterValue + "l");
			return new NyasmCommand("Tempo_R", new INyasmExpression[] {CodegenHelper.AsPageExpression(H.Page), CodegenHelper.AsExpression(op.RegisterValue + "H"), CodegenHelper.AsPageExpression(L.Page), CodegenHelper.AsExpression(op.RegisterValue + "L")});
		}

		protected override IEnumerable<PathType> ForbiddenPaths {
			get { 
				return new PathType[] {
					PathType._16BIT,
					PathType.GB_GBC
				};
			}
		}
	}
	
	/// <summary>
	/// Read-tempo counterpart of the register-pair tempo step: identical checks, but it emits
	/// ReadTempo_R.
	/// </summary>
	internal class StepSystemFunctionReadTempoRegisterPair: StepSystemFunction, IUsageRestrictedStep
	{
		Operand op1;

		public Operand Op1 {
			get {
				return op1;
			}
			set {
				op1 = value;
			}
		}

		Operand op2;

		public Operand Op2 {
			get {
				return op2;
			}
			set {
				op2 = value;
			}
		}
		
		public StepSystemFunctionReadTempoRegisterPair(): base()
		{
		}
		
		/// <summary>
		/// Sets hasTempo as well, so reading the tempo counts as tempo use in the shared config.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			var config = provider.GetService<IProgramConfig>();
			IOperandService operand = provider.GetService<IOperandService>();
			
			operand.findOperand(op1);
			operand.findOperand(op2);

			config.hasTempo = true;

		}
		
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{

			IProgramConfig config = provider.GetService<IProgramConfig>();
			IOptionService opt = provider.GetService<IOptionService>();

			// Same two-Register16 rule as the tempo pair step, with op2 listed before op1.
			ParameterRules.Apply(ParameterRules.Count(
			                   	ParameterRules.OfType(
			                   		SymbolType.Register16
			                   	), 2), 
			                   new Operand[]{
			                   	op2,
			                   	op1
			                   }).PopulateTo(ec);

			if (opt.ChipFamily == ChipFamily.__16BIT || opt.ChipGroup == ChipGroup.GB_GBC){
				ec.Add(this.Location, QCodeErrorId.TMP_I001);
			}

			// Reading the tempo without any PlayM variant raises the same TM_W002 warning as
			// setting it.
			if (!(config.hasFgPlayM || 
			      config.hasFgPlayMR || 
			      config.hasFgPlayMS || 
			      config.hasBg1PlayM || 
			      config.hasBg1PlayMR || 
			      config.hasBg1PlayMS ||
			      config.hasBg2PlayM ||
			      config.hasBg2PlayMR ||
			      config.hasBg2PlayMS)){
				ec.Add(this.Location, QCodeErrorId.TM_W002, "PlayM");
			}
		}
		


		/// <summary>
		/// Arguments are page, name, page, name for op1 then op2, matching Tempo_R's layout.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			IRegisterService regsrv = provider.GetService<IRegisterService>();
			IOptionService opt = provider.GetService<IOptionService>();


			Register reg1 = regsrv.GetRegisterByName(op1.RegisterValue);
			Register reg2 = regsrv.GetRegisterByName(op2.RegisterValue);
			return new NyasmCommand("ReadTempo_R", new INyasmExpression[] {CodegenHelper.AsPageExpression(reg1.Page), CodegenHelper.AsExpression(op1.RegisterValue), CodegenHelper.AsPageExpression(reg2.Page), CodegenHelper.AsExpression(op2.RegisterValue)});
		}

		protected override IEnumerable<PathType> ForbiddenPaths {
			get { 
				return new PathType[] {
					PathType._16BIT,
					PathType.GB_GBC
				};
			}
		}
	}


	/// <summary>
	/// Read-tempo counterpart of the single-operand tempo step, emitting ReadTempo_R with the same
	/// H/L name split.
	/// </summary>
	internal class StepSystemFunctionReadTempoRegister8: StepSystemFunction, IUsageRestrictedStep
	{
		Operand op;

		public Operand Op {
			get {
				return op;
			}
			set {
				op = value;
			}
		}

		public StepSystemFunctionReadTempoRegister8()
		{
			
		}
		
		public override void collectInformation(IServiceProvider provider)
		{
			IOperandService operand = provider.GetService<IOperandService>();
			var config = provider.GetService<IProgramConfig>();
			
			operand.findOperand(op);

			config.hasTempo = true;
		}

		
		/// <summary>
		/// Checks the single operand against Register8, then raises the platform note and the PlayM
		/// warning.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			IProgramConfig config = provider.GetService<IProgramConfig>();
			IOptionService opt = provider.GetService<IOptionService>();

			ParameterRules.Apply(
			                   	ParameterRules.OfType(
			                   		SymbolType.Register8
			                   	), 
			                   new Operand[]{
			                   	op
			                   }).PopulateTo(ec);

			if (opt.ChipFamily == ChipFamily.__16BIT || opt.ChipGroup == ChipGroup.GB_GBC){
				ec.Add(this.Location, QCodeErrorId.TMP_I001);
			}

			if (!(config.hasFgPlayM || 
			      config.hasFgPlayMR || 
			      config.hasFgPlayMS || 
			      config.hasBg1PlayM || 
			      config.hasBg1PlayMR || 
			      config.hasBg1PlayMS ||
			      config.hasBg2PlayM ||
			      config.hasBg2PlayMR ||
			      config.hasBg2PlayMS)){
				ec.Add(this.Location, QCodeErrorId.TM_W002, "PlayM");
			}

		}

		/// <summary>
		/// Same name derivation as the tempo step: "h"/"l" for lookup, "H"/"L" in the output.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			IRegisterService regsrv = provider.GetService<IRegisterService>();
			IOptionService opt = provider.GetService<IOptionService>();


			Register H = regsrv.GetRegisterByName(op.RegisterValue + "h");
			Register L = regsrv.GetRegisterByName(op.RegisterValue + "l");
			return new NyasmCommand("ReadTempo_R", new INyasmExpression[] {CodegenHelper.AsPageExpression(H.Page), CodegenHelper.AsExpression(op.RegisterValue + "H"), CodegenHelper.AsPageExpression(L.Page), CodegenHelper.AsExpression(op.RegisterValue + "L")});
		}

		protected override IEnumerable<PathType> ForbiddenPaths {
			get { 
				return new PathType[] {
					PathType._16BIT,
					PathType.GB_GBC
				};
			}
		}
	}
	
	
	/// <summary>
	/// Resume-voice step with an optional channel operand; a null Channel means all four channels.
	/// </summary>
	internal class StepSystemFunctionResumeVn: StepSystemFunction, IUsageRestrictedStep
	{
		public Operand Channel {
			get;
			set;
		}
		
		
		public StepSystemFunctionResumeVn(): base()
		{
		}
		
		/// <summary>
		/// hasResumeV is always set. The per-channel flags are numbered from 1 while channel values
		/// run from 0, so channel 0 sets hasResumeV1 and Ch0Used.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			var config = provider.GetService<IProgramConfig>();
		
			config.hasResumeV = true;
			
			// With no channel, all four per-channel flags are set but no ChNUsed flag is set.
			if (Channel == null){
				config.hasResumeV1 = true;
				config.hasResumeV2 = true;
				config.hasResumeV3 = true;
				config.hasResumeV4 = true;
			}else{
				// A channel value outside 0 to 3 matches no case, so only hasResumeV is set;
				// validate reports the range error.
				switch(Channel.NumberValue){
					case 0:
						config.hasResumeV1 = true;
						config.Ch0Used = true;
						break;
					case 1:
						config.hasResumeV2 = true;
						config.Ch1Used = true;
						break;
					case 2:
						config.hasResumeV3 = true;
						config.Ch2Used = true;
						break;
					case 3:
						config.hasResumeV4 = true;
						config.Ch3Used = true;
						break;
				}
			}
		}

		
		/// <summary>
		/// A step with no channel passes validation on every target, including the forbidden ones.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			IOptionService opt = provider.GetService<IOptionService>();
			if (Channel != null){
				// On the 16-bit family or GB/GBC, CHGR239 is reported and the method returns, so
				// the channel range is not checked there.
				if (opt.ChipFamily == ChipFamily.__16BIT){
				ec.Add(this.Location, QCodeErrorId.CHGR239);
				return;
				}
				
				if (opt.ChipGroup == ChipGroup.GB_GBC){
					ec.Add(this.Location, QCodeErrorId.CHGR239);
					return;
				}
				
				// Accepts only channel values 0 to 3, with "0 ~ 3" as the text shown in the error.
				ParameterRules.Apply(ParameterRules.IsChannel(new int[] {0,1,2,3}, "0 ~ 3"), new Operand[]{Channel}).PopulateTo(ec);
			}
		}

		/// <summary>
		/// Chooses one of three argument shapes for ResumeV depending on the target and the
		/// channel.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			IOptionService opt = provider.GetService<IOptionService>();
		
			// The forbidden targets get ResumeV with no arguments, whether or not a channel was
			// given.
			if (opt.ChipFamily == ChipFamily.__16BIT || opt.ChipGroup == ChipGroup.GB_GBC){
				return new NyasmCommand("ResumeV",new INyasmExpression[]{});
			}
			
			if (Channel == null){
				// 4 stands for all channels, one past the highest valid channel number, 3.
				return new NyasmCommand("ResumeV",new INyasmExpression[]{CodegenHelper.AsExpression(0x04)});
			}else{
				// The channel number is emitted unchanged, e.g. channel 2 gives ResumeV 2.
				return new NyasmCommand("ResumeV",new INyasmExpression[]{CodegenHelper.AsExpression(Channel.NumberValue)});
			}
		}

		protected override IEnumerable<PathType> ForbiddenPaths {
			get { 
				return new PathType[] {
					PathType._16BIT,
					PathType.GB_GBC
				};
			}
		}
	}
	
	
	/// <summary>
	/// Pause-voice step mirroring the resume step, setting the hasPauseV flags and emitting PauseV.
	/// </summary>
	internal class StepSystemFunctionPauseVn: StepSystemFunction, IUsageRestrictedStep
	{
		public Operand Channel {
			get;
			set;
		}
		
		
		public StepSystemFunctionPauseVn(): base()
		{
		}
		
		/// <summary>
		/// Channel 0 to 3 sets hasPauseV1 to hasPauseV4 plus the matching ChNUsed flag; a null
		/// channel sets all four pause flags only.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			var config = provider.GetService<IProgramConfig>();
		
			config.hasPauseV = true;
			
			if (Channel == null){
				config.hasPauseV1 = true;
				config.hasPauseV2 = true;
				config.hasPauseV3 = true;
				config.hasPauseV4 = true;
			}else{
				switch(Channel.NumberValue){
					case 0:
						config.hasPauseV1 = true;
						config.Ch0Used = true;
						break;
					case 1:
						config.hasPauseV2 = true;
						config.Ch1Used = true;
						break;
					case 2:
						config.hasPauseV3 = true;
						config.Ch2Used = true;
						break;
					case 3:
						config.hasPauseV4 = true;
						config.Ch3Used = true;
						break;
				}
			}
		}

		
		/// <summary>
		/// Checks happen only when a channel is given: first the target, returning after CHGR239,
		/// then the 0 to 3 range.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			IOptionService opt = provider.GetService<IOptionService>();
			
			if (Channel != null){

				if (opt.ChipFamily == ChipFamily.__16BIT){
					ec.Add(this.Location, QCodeErrorId.CHGR239);
					return;
				}
				
				if (opt.ChipGroup == ChipGroup.GB_GBC){
					ec.Add(this.Location, QCodeErrorId.CHGR239);
					return;
				}
				
				ParameterRules.Apply(ParameterRules.IsChannel(new int[] {0,1,2,3}, "0 ~ 3"), new Operand[]{Channel}).PopulateTo(ec);
			}
		}

		/// <summary>
		/// No arguments on the forbidden targets; otherwise 4 for all channels or the given channel
		/// number.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			IOptionService opt = provider.GetService<IOptionService>();
		
			if (opt.ChipFamily == ChipFamily.__16BIT || opt.ChipGroup == ChipGroup.GB_GBC){
				return new NyasmCommand("PauseV",new INyasmExpression[]{});
			}
			
			if (Channel == null){
				return new NyasmCommand("PauseV",new INyasmExpression[]{CodegenHelper.AsExpression(0x04)});
			}else{
				return new NyasmCommand("PauseV",new INyasmExpression[]{CodegenHelper.AsExpression(Channel.NumberValue)});
			}
		}

		protected override IEnumerable<PathType> ForbiddenPaths {
			get { 
				return new PathType[] {
					PathType._16BIT,
					PathType.GB_GBC
				};
			}
		}
	}
}
