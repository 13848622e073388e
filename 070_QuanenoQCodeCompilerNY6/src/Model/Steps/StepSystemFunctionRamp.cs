/*
 * Compiler steps for simple system functions: volume ramps, a 1 kHz pin output, key clearing,
 * pausing and resuming threads, and fixed volume settings. Each class follows the same three
 * passes: collectInformation sets program-config flags, validate adds errors to the collector, and
 * codegen returns one Nyasm macro command. Pause and Resume turn an optional thread operand into
 * per-thread flags and a numeric macro argument. Resume's validation reads flags that pause steps
 * set while collecting, so collection must finish for every step before any step is validated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepSystemFunctionRampUp : StepSystemFunction
	{
		public StepSystemFunctionRampUp() { }

		#region StepBase members
		public override void collectInformation(IServiceProvider provider)
		{
			provider.GetService<IProgramConfigService>().Set(ConfigId.RAMP_UP);
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			// Placing this step in either background thread reports QC0151. The RAMP_UP flag has
			// already been set during collection regardless.
			if (IsBg1 || IsBg2) ec.Add(Location, QCodeErrorId.QC0151);
		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_RampUp");
		}
		#endregion
		protected override IEnumerable<PathType> ForbiddenInPaths { get { return subThread; } }
	}

	/// <summary>
	/// Works the same way as ramp-up, with its own flag, its own macro and error QC0150.
	/// </summary>
	class StepSystemFunctionRampDown : StepSystemFunction
	{
		public StepSystemFunctionRampDown() { }

		#region StepBase members
		public override void collectInformation(IServiceProvider provider)
		{
			provider.GetService<IProgramConfigService>().Set(ConfigId.RAMP_DOWN);
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			if (IsBg1 || IsBg2) ec.Add(Location, QCodeErrorId.QC0150);
		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_RampDn");
		}
		#endregion
		protected override IEnumerable<PathType> ForbiddenInPaths { get { return subThread; } }
	}

	/// <summary>
	/// Drives a 1 kHz output on a port pin for a duration given in milliseconds, and codegen
	/// converts that duration to seconds.
	/// </summary>
	class StepSystemFunction1KHz : StepSystemFunction
	{
		private Operand target;
		public StepSystemFunction1KHz() { }
		public Operand Target
		{
			get { return target; }
			set { target = value; }
		}
		public Operand TimeInMs { get; set; }

		#region StepBase members
		public override void collectInformation(IServiceProvider provider)
		{
			IOperandService op = provider.GetService<IOperandService>();
			IProgramConfigService pc = provider.GetService<IProgramConfigService>();
			// The target is resolved here, and both STOP and USE_1KHZ are set for every use of
			// this step.
			op.FindOperand(target);
			pc.Set(ConfigId.STOP);
			pc.Set(ConfigId.USE_1KHZ);
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			IOperandService op = provider.GetService<IOperandService>();
			IOptionService option = provider.GetService<IOptionService>();
			op.ValidateOperand(target);
			IMicronMaskRom m = option.Body as IMicronMaskRom;
			// The target must be a port. Only then is its port and pin checked against the pins of
			// the selected mask-ROM body, and QC0386 is reported with the pin text when none
			// matches.
			if (target.Type != SymbolType.Port) ec.Add(target.Location,QCodeErrorId.QC0379, SymbolType.Port.QcText());
			else if (!m.Pins.Any(o => o.Port == target.PinValue.Port && o.Feet == target.PinValue.Feet))
			{
				ec.Add(target.Location, QCodeErrorId.QC0386, target.PinValue.ToString());
			}
			// The time must be a number from the set 0, 1000, ..., 15000, which means whole
			// seconds from 0 to 15.
			ParameterRules.Apply(ParameterRules.Values(ParameterRules.OfType(SymbolType.Number), Enumerable.Range(0, 16).Select(o => o * 1000), "0 ~ 15s"), TimeInMs).PopulateTo(ec);
		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
			// The time is passed as the millisecond value divided by 1000, so 3000 becomes 3.
			return new NyasmCommand("M_QCI_PxbOut1K", target.PinValue.Port.AsExpression(), target.PinValue.Feet.AsExpression(), (TimeInMs.NumberValue / 1000).AsExpression());
		}
		#endregion
		protected override IEnumerable<PathType> ForbiddenInPaths { get { return subThread; } }
	}

	/// <summary>
	/// Key-clear step that sets no config flag and performs no checks.
	/// </summary>
	class StepSystemFunctionKeyCLR : StepSystemFunction
	{
		public StepSystemFunctionKeyCLR() { }

		#region StepBase members
		public override void collectInformation(IServiceProvider provider)
		{
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_KeyClr");
		}
		#endregion
		protected override IEnumerable<PathType> ForbiddenInPaths { get { return subThread; } }
	}

	class StepSystemFunctionPause : StepSystemFunction
	{
		public StepSystemFunctionPause() { }
		public Operand Thread { get; set; }
		
		#region StepBase members
		public override void collectInformation(IServiceProvider provider)
		{
			IProgramConfigService pc = provider.GetService<IProgramConfigService>();
			IActionFileService af = provider.GetService<IActionFileService>();
			// PAUSE_DOWN is set for every pause, and PAUSEA only when an action file exists. The
			// thread operand then selects the per-thread flags.
			pc.Set(ConfigId.PAUSE_DOWN);
			if(af.HasActionFile)pc.Set(ConfigId.PAUSEA);
			// With no thread given, all three threads get both their PAUSE and PAUSED flags.
			if (Thread == null)
			{
				pc.Set(ConfigId.PAUSE_FG);
				pc.Set(ConfigId.PAUSE_BG1);
				pc.Set(ConfigId.PAUSE_BG2);
				pc.Set(ConfigId.PAUSED_FG);
				pc.Set(ConfigId.PAUSED_BG1);
				pc.Set(ConfigId.PAUSED_BG2);
			}
			else
			{
				// 0 selects FG, 1 selects BG1 and 2 selects BG2. Any other number sets no
				// per-thread flag here.
				switch ((int)Thread.NumberValue)
				{
					case 0:
						pc.Set(ConfigId.PAUSE_FG);
						pc.Set(ConfigId.PAUSED_FG);
						break;
					case 1:
						pc.Set(ConfigId.PAUSE_BG1);
						pc.Set(ConfigId.PAUSED_BG1);
						break;
					case 2:
						pc.Set(ConfigId.PAUSE_BG2);
						pc.Set(ConfigId.PAUSED_BG2);
						break;

				}
			}
          
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
            // The thread operand is optional for pause and is checked only when present.
            if (Thread != null)
            {
                ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(ec);
            }

		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
			// With no thread the macro gets 3, the same case in which collection set flags for all
			// three threads. Otherwise it gets the thread number.
			return new NyasmCommand("M_QCI_Pause",
				Thread == null ? 3.AsExpression() : ((int)Thread.NumberValue).AsExpression());
		}
		#endregion
		protected override IEnumerable<PathType> ForbiddenInPaths { get { return subThread; } }
	}

	class StepSystemFunctionResume : StepSystemFunction
	{
		public StepSystemFunctionResume() { }
		public Operand Thread { get; set; }

		#region StepBase members
		public override void collectInformation(IServiceProvider provider)
		{
			IProgramConfigService pc = provider.GetService<IProgramConfigService>();
			IActionFileService af = provider.GetService<IActionFileService>();
			// Follows the same pattern as Pause with the RESUME flags, and RESUMEA depends on the
			// action file in the same way.
			pc.Set(ConfigId.RESUME_UP);
			if (af.HasActionFile) pc.Set(ConfigId.RESUMEA);
			if (Thread == null)
			{
				pc.Set(ConfigId.RESUME_FG);
				pc.Set(ConfigId.RESUME_BG1);
				pc.Set(ConfigId.RESUME_BG2);
				pc.Set(ConfigId.RESUMED_FG);
				pc.Set(ConfigId.RESUMED_BG1);
				pc.Set(ConfigId.RESUMED_BG2);
			}
			else
			{
				switch ((int)Thread.NumberValue)
				{
					case 0:
						pc.Set(ConfigId.RESUME_FG);
						pc.Set(ConfigId.RESUMED_FG);
						break;
					case 1:
						pc.Set(ConfigId.RESUME_BG1);
						pc.Set(ConfigId.RESUMED_BG1);
						break;
					case 2:
						pc.Set(ConfigId.RESUME_BG2);
						pc.Set(ConfigId.RESUMED_BG2);
						break;

				}
			}
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(ec);
			// Resume requires some pause in the program. If no collection pass set any of the
			// listed pause-related flags, QC0503 is reported with the text Pause.
			if (!provider.GetService<IProgramConfigService>().IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2,
				ConfigId.PAUSEA, ConfigId.PAUSEV, ConfigId.PAUSEM, ConfigId.PAUSES, ConfigId.SPI_PAUSE))
				ec.Add(Location, QCodeErrorId.QC0503, "Pause");

		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_Resume",
				Thread == null ? 3.AsExpression() : ((int)Thread.NumberValue).AsExpression());
		}
		#endregion
		protected override IEnumerable<PathType> ForbiddenInPaths { get { return subThread; } }
	}

	class StepSystemFunctionVolMax : StepSystemFunction
	{
		public StepSystemFunctionVolMax() { }

		#region StepBase members
		public override void collectInformation(IServiceProvider provider)
		{
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
			// Sets volume by writing the data value 15 through DatToVol, while VolMin below writes
			// 0.
			return new NyasmCommand("M_QCI_DatToVol", 15.AsExpression());
		}
		#endregion
		protected override IEnumerable<PathType> ForbiddenInPaths { get { return subThread; } }
	}

	class StepSystemFunctionVolMin : StepSystemFunction
	{
		public StepSystemFunctionVolMin() { }

		#region StepBase members
		public override void collectInformation(IServiceProvider provider)
		{
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_DatToVol", 0.AsExpression());
		}
		#endregion
		protected override IEnumerable<PathType> ForbiddenInPaths { get { return subThread; } }
	}
	/// <summary>
	/// Has no ForbiddenInPaths override, so this step and VolX2 keep the base class's forbidden
	/// path types instead of subThread. It also sets no flags and performs no checks.
	/// </summary>
	class StepSystemFunctionVolX1 : StepSystemFunction
	{
		#region StepBase members

		public override void collectInformation(IServiceProvider serviceProvider)
		{

		}

		public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
		{

		}

		public override INyasmCode codegen(IServiceProvider serviceProvider)
		{
			return new NyasmCommand("M_QCI_VOLX1");
		}

		#endregion
	}
	class StepSystemFunctionVolX2 : StepSystemFunction
	{
		#region StepBase members

		public override void collectInformation(IServiceProvider serviceProvider)
		{

		}

		public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
		{

		}

		public override INyasmCode codegen(IServiceProvider serviceProvider)
		{
			return new NyasmCommand("M_QCI_VOLX2");
		}

		#endregion
	}
}
