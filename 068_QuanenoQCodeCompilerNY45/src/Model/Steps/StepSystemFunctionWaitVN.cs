/*
 * Records where WaitVN waits occur and emits the matching BG1, BG2 or FG WaitVN command, never
 * with a user-given channel. collectInformation sets flags in the shared IProgramConfig, either
 * for the step's own path or for every path that uses the enclosing subroutine. For each PlayV,
 * PlayM, PlayT or PlayA flag already set on that path, it also sets the matching S variant. Those
 * S flags depend on Play steps having been collected before this step; a Play flag set afterwards
 * is not upgraded here. codegen reads the chip options and the path to choose the command name and
 * whether it has an operand.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionWaitVN : StepSystemFunction , IUsageRestrictedStep
    {
        public StepSystemFunctionWaitVN()
        {
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            var pconfig = provider.GetService<IProgramConfig>();
            // Set on every call, whatever the path; the per-path flags follow.
            pconfig.hasAllWaitVN = true;

            
            if ( IsBg1 )
            {
                pconfig.hasBg1WaitVN = true;
                // Example: if hasBg1PlayV and hasBg1PlayT are already true, this sets hasBg1PlayVS
                // and hasBg1PlayTS and leaves the M and A variants alone.
                if ( pconfig.hasBg1PlayV ) { pconfig.hasBg1PlayVS = true; }
                if ( pconfig.hasBg1PlayM ) { pconfig.hasBg1PlayMS = true; }
                if ( pconfig.hasBg1PlayT ) { pconfig.hasBg1PlayTS = true; }
                if ( pconfig.hasBg1PlayA ) { pconfig.hasBg1PlayAS = true; }
            }
            else if ( IsBg2 )
            {
                pconfig.hasBg2WaitVN = true;
                if ( pconfig.hasBg2PlayV ) { pconfig.hasBg2PlayVS = true; }
                if ( pconfig.hasBg2PlayM ) { pconfig.hasBg2PlayMS = true; }
                if ( pconfig.hasBg2PlayT ) { pconfig.hasBg2PlayTS = true; }
                if ( pconfig.hasBg2PlayA ) { pconfig.hasBg2PlayAS = true; }
            }
            else if ( FgPath is QCodeSubroutine )
            {
                QCodeSubroutine sub = ( FgPath as QCodeSubroutine );

                if ( sub.UsedInBg1 )
                {
                    pconfig.hasBg1WaitVN = true;
                    if ( pconfig.hasBg1PlayV ) { pconfig.hasBg1PlayVS = true; }
                    if ( pconfig.hasBg1PlayM ) { pconfig.hasBg1PlayMS = true; }
                    if ( pconfig.hasBg1PlayT ) { pconfig.hasBg1PlayTS = true; }
                    if ( pconfig.hasBg1PlayA ) { pconfig.hasBg1PlayAS = true; }
                }

                if ( sub.UsedInBg2 )
                {
                    pconfig.hasBg2WaitVN = true;
                    if ( pconfig.hasBg2PlayV ) { pconfig.hasBg2PlayVS = true; }
                    if ( pconfig.hasBg2PlayM ) { pconfig.hasBg2PlayMS = true; }
                    if ( pconfig.hasBg2PlayT ) { pconfig.hasBg2PlayTS = true; }
                    if ( pconfig.hasBg2PlayA ) { pconfig.hasBg2PlayAS = true; }
                }

                if ( sub.UsedInFg )
                {
                    pconfig.hasFgWaitVN = true;
                    if ( pconfig.hasFgPlayV ) { pconfig.hasFgPlayVS = true; }
                    if ( pconfig.hasFgPlayM ) { pconfig.hasFgPlayMS = true; }
                    if ( pconfig.hasFgPlayT ) { pconfig.hasFgPlayTS = true; }
                    if ( pconfig.hasFgPlayA ) { pconfig.hasFgPlayAS = true; }
                }
            }
            else
            {
                pconfig.hasFgWaitVN = true;
                if ( pconfig.hasFgPlayV ) { pconfig.hasFgPlayVS = true; }
                if ( pconfig.hasFgPlayM ) { pconfig.hasFgPlayMS = true; }
                if ( pconfig.hasFgPlayT ) { pconfig.hasFgPlayTS = true; }
                if ( pconfig.hasFgPlayA ) { pconfig.hasFgPlayAS = true; }
            }
        }

        /// <summary>
        /// WaitVN takes no operand, so nothing is checked.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var oconfig = provider.GetService<IOptionService>();

            // These chips take the command with no operand.
            if ( oconfig.ChipFamily == ChipFamily.Tspoon2 || oconfig.ChipGroup == ChipGroup.N64 )
            {
                if ( IsBg1 )
                {
                    return new NyasmCommand("BG1_WaitVN");
                }
                else if ( IsBg2 )
                {
                    return new NyasmCommand("BG2_WaitVN");
                }
                else
                {
                    return new NyasmCommand("FG_WaitVN");
                }
            }

            // Fixed at 4 because this step has no channel operand. WaitVNData emits the same
            // command names with its own channel in place of this value.
            const int channel = 4;

            // Any step for which IsBg1 and IsBg2 are both false falls through to FG_WaitVN.
            if ( IsBg1 )
            {
                return new NyasmCommand("BG1_WaitVN", CodegenHelper.AsExpression(channel));
            }
            else if ( IsBg2 )
            {
                return new NyasmCommand("BG2_WaitVN", CodegenHelper.AsExpression(channel));
            }
            else
            {
                return new NyasmCommand("FG_WaitVN", CodegenHelper.AsExpression(channel));
            }
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            // Bg1 and Bg2 are the paths this step reports as forbidden.
            get { return new PathType[] { PathType.Bg1, PathType.Bg2 }; }
        }
    }
}
