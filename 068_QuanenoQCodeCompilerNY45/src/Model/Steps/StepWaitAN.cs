/*
 * Models a wait-AN step that emits one of three WaitAN commands chosen by where it runs,
 * background one, background two or foreground, with a channel operand that defaults to 0.
 * Information collection sets the matching WaitAN flag in the shared program configuration and
 * promotes each play flag already set for that context to its S counterpart. A missing channel
 * also sets hasAllWaitAN.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// @AN
    /// </summary>
    class StepWaitAN : StepSystemFunction, IUsageRestrictedStep
    {
        public Operand Channel { get; set; } = null;

        /// <summary>
        /// Promotion only sees play flags set before this call, so the result depends on the order
        /// in which steps collect information; a play step collected after this one does not get
        /// its S flag from here.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var info = provider.GetService<IProgramConfig>();
            if (IsBg1)
            {
                info.hasBg1WaitAN = true;
                if (info.hasBg1PlayV) info.hasBg1PlayVS = true;
                if (info.hasBg1PlayM) info.hasBg1PlayMS = true;
                if (info.hasBg1PlayT) info.hasBg1PlayTS = true;
                if (info.hasBg1PlayA) info.hasBg1PlayAS = true;
            } else if (IsBg2)
            {
                info.hasBg2WaitAN = true;
                if (info.hasBg2PlayV) info.hasBg2PlayVS = true;
                if (info.hasBg2PlayM) info.hasBg2PlayMS = true;
                if (info.hasBg2PlayT) info.hasBg2PlayTS = true;
                if (info.hasBg2PlayA) info.hasBg2PlayAS = true;
            } else if(this.FgPath is QCodeSubroutine s)
            {
                if(s.UsedInBg1)
                {
                    info.hasBg1WaitAN = true;
                    if (info.hasBg1PlayV) info.hasBg1PlayVS = true;
                    if (info.hasBg1PlayM) info.hasBg1PlayMS = true;
                    if (info.hasBg1PlayT) info.hasBg1PlayTS = true;
                    if (info.hasBg1PlayA) info.hasBg1PlayAS = true;
                }
                if(s.UsedInBg2)
                {
                    info.hasBg2WaitAN = true;
                    if (info.hasBg2PlayV) info.hasBg2PlayVS = true;
                    if (info.hasBg2PlayM) info.hasBg2PlayMS = true;
                    if (info.hasBg2PlayT) info.hasBg2PlayTS = true;
                    if (info.hasBg2PlayA) info.hasBg2PlayAS = true;
                } else
                {
                    info.hasFgWaitAN = true;
                    if (info.hasFgPlayV) info.hasFgPlayVS = true;
                    if (info.hasFgPlayM) info.hasFgPlayMS = true;
                    if (info.hasFgPlayT) info.hasFgPlayTS = true;
                    if (info.hasFgPlayA) info.hasFgPlayAS = true;
                }
            }
            else
            {
                info.hasFgWaitAN = true;
                if (info.hasFgPlayV) info.hasFgPlayVS = true;
                if (info.hasFgPlayM) info.hasFgPlayMS = true;
                if (info.hasFgPlayT) info.hasFgPlayTS = true;
                if (info.hasFgPlayA) info.hasFgPlayAS = true;
            }

            if (Channel == null) info.hasAllWaitAN = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (Channel != null) ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel).Apply(Channel).PopulateTo(ec);
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The -1 start is always replaced: 0 when no channel is written, otherwise the
            // channel's NumberValue.
            int channel = -1;
            if (Channel == null)
            {
                channel = 0;
            }
            else
            {
                channel = Channel.NumberValue;
            }
            // Bg1 is tested before Bg2, and any step where neither holds gets FG_WaitAN; codegen
            // does not read subroutine usage the way collectInformation does.
            if (IsBg1)
            {
                return new NyasmCommand("Bg1_WaitAN", CodegenHelper.AsExpression(channel));
            } else if (IsBg2)
            {
                return new NyasmCommand("Bg2_WaitAN", CodegenHelper.AsExpression(channel));
            }
            return new NyasmCommand("FG_WaitAN", CodegenHelper.AsExpression(channel));
        }

        protected override IEnumerable<PathType> ForbiddenPaths => new[] { PathType.Action, PathType.Picture };
    }
}
