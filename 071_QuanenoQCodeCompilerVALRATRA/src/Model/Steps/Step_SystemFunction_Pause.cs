/*
 * Models the P_Pause and P_Resume system functions, each taking an optional thread operand.
 * collectInformation sets program config flags for the affected threads, and a null thread selects
 * all three. codegen passes the thread number, or 3 when there is no thread. Resume's validate
 * reads pause flags set during collectInformation, including those set by Pause, so every step's
 * collectInformation must run before Resume is validated.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	// SystemFunction: Pause
	// Format: 1-operand
	// Syntax: P_Pause [fp|fg|b1|bg1|b2|bg2];
	// Path: x/a/f/m/s/d type
    internal class StepSystemFunctionPause : StepSystemFunction
	{
		/// <summary>
		/// Optional thread operand; null means all threads, and NumberValue 0, 1 and 2 are the
		/// cases handled below.
		/// </summary>
		public Operand Thread { get; set; }

		public override void collectInformation(IServiceProvider provider)
		{
			var pc = provider.GetService<IProgramConfig>();
			var os = provider.GetService <IOptionService>();
			var vf = provider.GetService<IVioFileService>();
			
			// PAUSE_DOWN is set for every pause, and PAUSEA only when any vio file exists.
			pc.Set(ConfigId.PAUSE_DOWN);
			if (vf.AllVioFiles.Any()) pc.Set(ConfigId.PAUSEA);
			if (Thread == null)
			{
				pc.Set(ConfigId.PAUSE_FG);
				pc.Set(ConfigId.PAUSE_BG1);
				pc.Set(ConfigId.PAUSE_BG2);
				pc.Set(ConfigId.PAUSED_FG);
				pc.Set(ConfigId.PAUSED_BG1);
				pc.Set(ConfigId.PAUSED_BG2);
			}
			else switch (Thread.NumberValue)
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

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			// Without a thread operand there is nothing to check.
			if (Thread != null)
				ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(ec);
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand(
				"M_QCI_Pause",
				new NyasmNumberExpression(Thread == null ? 3 : Thread.NumberValue, 16, 4));
		}

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
        	get 
        	{
                yield return PathType.I;
                yield return PathType.II;
                yield return PathType.III;
                yield return PathType.IV;
                yield return PathType.V;
        		yield return PathType.Body;
        	}
        }
	}

	// SystemFunction: Resume
	// Format: 1-operand
	// Syntax: P_Resume [fp|fg|b1|bg1|b2|bg2];
	// Path: x/a/f/m/s/d type
	internal class StepSystemFunctionResume : StepSystemFunction
	{
		public Operand Thread { get; set; }
		public override void collectInformation(IServiceProvider provider)
		{
			var pc = provider.GetService<IProgramConfig>();
			var os = provider.GetService <IOptionService>();
			var vf = provider.GetService<IVioFileService>();
			
			// Mirrors Pause, using the RESUME flags.
			pc.Set(ConfigId.RESUME_UP);
			if (vf.AllVioFiles.Any()) pc.Set(ConfigId.RESUMEA);
			if (Thread == null)
			{
				pc.Set(ConfigId.RESUME_FG);
				pc.Set(ConfigId.RESUME_BG1);
				pc.Set(ConfigId.RESUME_BG2);
				pc.Set(ConfigId.RESUMED_FG);
				pc.Set(ConfigId.RESUMED_BG1);
				pc.Set(ConfigId.RESUMED_BG2);
			}
			else switch (Thread.NumberValue)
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

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
            if (Thread != null)
                ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(ec);

			var pc = provider.GetService<IProgramConfig>();
			// Reports Pause as undefined unless one of these flags is set. A Pause step with no
			// thread, or with thread 0, 1 or 2, sets one of the first three.
			if (!pc.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2,
			                 ConfigId.PAUSEA, ConfigId.PAUSEV, ConfigId.PAUSEM, ConfigId.PAUSES, ConfigId.SPI_PAUSE))
			{
				ec.Add(this.Location, QCodeErrorId.RESOURCE_NOT_DEFINED, "Pause");
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			// Uses the same thread encoding as Pause.
			return new NyasmCommand(
				"M_QCI_Resume",
				new NyasmNumberExpression(Thread == null ? 3 : Thread.NumberValue, 16, 4));
		}

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
        	get 
        	{
                yield return PathType.I;
                yield return PathType.II;
                yield return PathType.III;
                yield return PathType.IV;
                yield return PathType.V;
        		yield return PathType.Body;
        	}
        }
	}
}
