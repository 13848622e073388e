/*
 * Models the P_VolMax and P_VolMin system functions, which both emit M_QCI_DatToVol with a fixed
 * argument: 15 for VolMax and 0 for VolMin. Neither sets any program config flag. Both report
 * STEP_NOT_SUPPORT_ON_CHIP when the chip family is Ny8Si.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	// SystemFunction: VolMax
	// Format: 0-operand
	// Syntax: P_VolMax;
	// Path: x/a/f/m/s/d type

	internal class StepSystemFunctionVolMax : StepSystemFunction
	{
		/// <summary>
		/// Empty: the step needs no operand lookup and sets no config flag.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
            var os = provider.GetService<IOptionService>();
		    // Only Ny8Si is rejected; every other chip family passes.
		    if (os.ChipFamily == ChipFamily.Ny8Si)
		        ec.Add(this.Location, QCodeErrorId.STEP_NOT_SUPPORT_ON_CHIP);
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
		    // VolMax passes 15 to the same command that VolMin calls with 0.
		    return new NyasmCommand("M_QCI_DatToVol", 15.AsExpression());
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
	
	// SystemFunction: VolMin
	// Format: 0-operand
	// Syntax: P_VolMin;
	// Path: x/a/f/m/s/d type

	internal class StepSystemFunctionVolMin : StepSystemFunction
	{
		/// <summary>
		/// Empty, as in VolMax.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
            var os = provider.GetService<IOptionService>();
            // Same chip check as VolMax.
            if (os.ChipFamily == ChipFamily.Ny8Si)
                ec.Add(this.Location, QCodeErrorId.STEP_NOT_SUPPORT_ON_CHIP);
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
		    return new NyasmCommand("M_QCI_DatToVol", 0.AsExpression());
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
