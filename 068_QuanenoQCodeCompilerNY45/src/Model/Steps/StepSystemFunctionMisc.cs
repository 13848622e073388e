/*
 * Defines five system-function steps: ResumeM, PauseM, StopM, MuteOn and MuteOff. Each one sets a
 * feature flag on IProgramConfig in collectInformation, reports an unsupported-chip error in
 * validate, and emits a single NyasmCommand in codegen. All five forbid Function and Invalid
 * paths. StopM takes an optional thread operand, and the mute steps take an optional channel that
 * codegen turns into a four-bit mask.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionResumeM : StepSystemFunction,IUsageRestrictedStep
    {
    	public override void collectInformation(IServiceProvider provider)
    	{
    		var prgConfg = provider.GetService<IProgramConfig> ();
    		// ResumeM sets hasPauseM as well as hasResumeM, so a program that only resumes still
    		// turns on the pause flag.
    		prgConfg.hasPauseM = true;
    		prgConfg.hasResumeM = true;
    	}
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opServ = provider.GetService<IOptionService>();
            // Not allowed on the Quaneno3 family or on Series2 chips.
            if(opServ.ChipFamily == ChipFamily.Quaneno3 || opServ.ChipGroup == ChipGroup.Series2 ){
                ec.Add(Location, QCodeErrorId.RADIO_NOT_SUPPORTED_ON_CHIP);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider){
            return new NyasmCommand("ResumeM");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.Function, PathType.Invalid }; }
        }
    }

    class StepSystemFunctionPauseM : StepSystemFunction,IUsageRestrictedStep
    {
        public override void collectInformation(IServiceProvider provider)
        {
        	var prgConfg = provider.GetService<IProgramConfig> ();
        	prgConfg.hasPauseM = true;
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opServ = provider.GetService<IOptionService>();
            if(opServ.ChipFamily == ChipFamily.Quaneno3 || opServ.ChipGroup == ChipGroup.Series2 ){
                ec.Add(Location, QCodeErrorId.RADIO_NOT_SUPPORTED_ON_CHIP);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider){
            return new NyasmCommand("PauseM");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.Function, PathType.Invalid }; }
        }
    }
    class StepSystemFunctionStopM : StepSystemFunction,IUsageRestrictedStep
    {
        public override void collectInformation(IServiceProvider provider)
        {
        	var prgConfg = provider.GetService<IProgramConfig> ();
        	prgConfg.hasStopM = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opServ = provider.GetService<IOptionService>();
            if(opServ.ChipFamily == ChipFamily.Quaneno3 || opServ.ChipGroup == ChipGroup.Series2 ){
                ec.Add(Location, QCodeErrorId.RADIO_NOT_SUPPORTED_ON_CHIP);
            }
            // Thread is optional, and the IsThread rule is applied only when a thread operand was
            // given.
            if (Thread != null)
            {
                ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(ec);
            }

        }

        public override INyasmCode codegen(IServiceProvider provider){
            // With no thread operand, StopM gets the constant 3; otherwise it gets the operand's
            // numeric value.
            return new NyasmCommand("StopM", Thread == null ? 3.AsExpression() : Thread.NumberValue.AsExpression());
        }

        /// <summary>
        /// Optional thread operand; codegen uses 3 when it is null.
        /// </summary>
        public Operand Thread { get; set; }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.Function, PathType.Invalid }; }
        }
    }
    class StepSystemFunctionMuteOn : StepSystemFunction,IUsageRestrictedStep
    {
        public override void collectInformation(IServiceProvider provider)
        {
        	var prgConfg = provider.GetService<IProgramConfig> ();
        	prgConfg.hasMute = true;
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opServ = provider.GetService<IOptionService>();
            // Unlike StopM and the other misc steps, this check looks only at ChipFamily. The
            // Series2 case is handled below by narrowing the channel range, not by rejecting the
            // step.
            if (opServ.ChipFamily == ChipFamily.Quaneno3)
            {
                ec.Add(Location, QCodeErrorId.RADIO_NOT_SUPPORTED_ON_CHIP);
            }
            else
            {
                if (this.Channel != null)
                {
                    // Series2 chips allow channels 0 to 1; other chips allow 0 to 3. Quaneno3
                    // rejects the step entirely.
                    if (opServ.Body.Series == ChipSeries.Series2)
                    {
                        ParameterRules.Apply(ParameterRules.IsChannel(new[] { 0, 1 }, "0 ~ 1"), this.Channel).PopulateTo(ec);
                    }
                    else
                    {
                        ParameterRules.Apply(ParameterRules.IsChannel(new[] { 0, 1, 2, 3 }, "0 ~ 3"), this.Channel).PopulateTo(ec);
                    }
                }
            }
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            if (this.Channel == null)
            {
                // With no channel, the mask is 15 (binary 1111), which covers all four channels.
                return new NyasmCommand("Mute_ON", 15.AsExpression());
            }
            else
            {
                // Channel n becomes the single bit 1 << n; for example, channel 2 gives 4 (binary
                // 0100).
                return new NyasmCommand("Mute_ON", (1 << this.Channel.NumberValue).AsExpression());
            }
        }
        /// <summary>
        /// Optional channel operand; a null value makes codegen target all four channels at once.
        /// </summary>
        public Operand Channel { get; set; }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.Function, PathType.Invalid }; }
        }
    }
    class StepSystemFunctionMuteOff : StepSystemFunction,IUsageRestrictedStep
    {
        public override void collectInformation(IServiceProvider provider)
        {
        	var prgConfg = provider.GetService<IProgramConfig> ();
        	prgConfg.hasMute = true;
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opServ = provider.GetService<IOptionService>();
            // Uses the same chip and channel-range rules as MuteOn, so the two steps accept the
            // same operands.
            if (opServ.ChipFamily == ChipFamily.Quaneno3)
            {
                ec.Add(Location, QCodeErrorId.RADIO_NOT_SUPPORTED_ON_CHIP);
            }
            else
            {
                if (this.Channel != null)
                {
                    if (opServ.Body.Series == ChipSeries.Series2)
                    {
                        ParameterRules.Apply(ParameterRules.IsChannel(new[] { 0, 1 }, "0 ~ 1"), this.Channel).PopulateTo(ec);

                    }
                    else
                    {
                        ParameterRules.Apply(ParameterRules.IsChannel(new[] { 0, 1, 2, 3 }, "0 ~ 3"), this.Channel).PopulateTo(ec);
                    }

                }
            }
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            if (this.Channel == null)
            {
                // With no channel, Mute_OFF gets 0, the opposite of MuteOn's all-channels mask of
                // 15.
                return new NyasmCommand("Mute_OFF", 0.AsExpression());
            }
            else
            {
                // Each value is 15 with that channel's bit cleared: channel 0 gives 14 (1110), 1
                // gives 13 (1101), 2 gives 11 (1011) and 3 gives 7 (0111). Any other channel
                // number throws ArgumentException.
                switch (this.Channel.NumberValue)
                {
                    case 0: return new NyasmCommand("Mute_OFF", 14.AsExpression());
                    case 1: return new NyasmCommand("Mute_OFF", 13.AsExpression());
                    case 2: return new NyasmCommand("Mute_OFF", 11.AsExpression());
                    case 3: return new NyasmCommand("Mute_OFF", 7.AsExpression());
                    default: throw new ArgumentException("should not reach here");
                }
            }
        }

        /// <summary>
        /// Optional channel operand; null means Mute_OFF is emitted with 0.
        /// </summary>
        public Operand Channel { get; set; }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.Function, PathType.Invalid }; }
        }
    }
}
