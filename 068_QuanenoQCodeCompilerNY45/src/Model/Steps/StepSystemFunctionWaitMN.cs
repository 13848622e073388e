/*
 * Defines a step that emits BG1_WaitMN, BG2_WaitMN or FG_WaitMN depending on the path it runs in.
 * collectInformation sets the WaitMN flag for each such path and turns any play flag already seen
 * on that path (V, M, T or A) into its S form. validate rejects the Quaneno3 family and the
 * Series2 chip group. The step is forbidden on Function and Invalid paths.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionWaitMN : StepSystemFunction, IUsageRestrictedStep
    {
        public StepSystemFunctionWaitMN()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();
            // IsBg1 is tested before IsBg2, then a subroutine, then plain foreground. Each branch
            // does the same work for its own path.
            if (IsBg1)
            {
                pc.hasBg1WaitMN = true;
                // Upgrading the play flags here covers the case where a play step was collected
                // before this wait. StepSystemFunctionPlayMR checks the wait flags to cover the
                // opposite order.
                if (pc.hasBg1PlayV)
                    pc.hasBg1PlayVS = true;
                if (pc.hasBg1PlayM)
                    pc.hasBg1PlayMS = true;
                if (pc.hasBg1PlayT)
                    pc.hasBg1PlayTS = true;
                if (pc.hasBg1PlayA)
                    pc.hasBg1PlayAS = true;
            }
            else if (IsBg2)
            {
                pc.hasBg2WaitMN = true;
                if (pc.hasBg2PlayV)
                    pc.hasBg2PlayVS = true;
                if (pc.hasBg2PlayM)
                    pc.hasBg2PlayMS = true;
                if (pc.hasBg2PlayT)
                    pc.hasBg2PlayTS = true;
                if (pc.hasBg2PlayA)
                    pc.hasBg2PlayAS = true;
            }
            else if (FgPath is QCodeSubroutine)
            {
                // A subroutine sets flags for every path it is used in, so several blocks below
                // can run. If it is used in none, no flag is set at all.
                var sub = FgPath as QCodeSubroutine;
                if (sub.UsedInBg1)
                {
                    pc.hasBg1WaitMN = true;
                    if (pc.hasBg1PlayV)
                        pc.hasBg1PlayVS = true;
                    if (pc.hasBg1PlayM)
                        pc.hasBg1PlayMS = true;
                    if (pc.hasBg1PlayT)
                        pc.hasBg1PlayTS = true;
                    if (pc.hasBg1PlayA)
                        pc.hasBg1PlayAS = true;
                }
                if (sub.UsedInBg2)
                {
                    pc.hasBg2WaitMN = true;
                    if (pc.hasBg2PlayV)
                        pc.hasBg2PlayVS = true;
                    if (pc.hasBg2PlayM)
                        pc.hasBg2PlayMS = true;
                    if (pc.hasBg2PlayT)
                        pc.hasBg2PlayTS = true;
                    if (pc.hasBg2PlayA)
                        pc.hasBg2PlayAS = true;
                }
                if (sub.UsedInFg)
                {
                    pc.hasFgWaitMN = true;
                    if (pc.hasFgPlayV)
                        pc.hasFgPlayVS = true;
                    if (pc.hasFgPlayM)
                        pc.hasFgPlayMS = true;
                    if (pc.hasFgPlayT)
                        pc.hasFgPlayTS = true;
                    if (pc.hasFgPlayA)
                        pc.hasFgPlayAS = true;
                }
            }
            else
            {
                // The path is neither background nor subroutine, so the foreground flags are used.
                pc.hasFgWaitMN = true;
                if (pc.hasFgPlayV)
                    pc.hasFgPlayVS = true;
                if (pc.hasFgPlayM)
                    pc.hasFgPlayMS = true;
                if (pc.hasFgPlayT)
                    pc.hasFgPlayTS = true;
                if (pc.hasFgPlayA)
                    pc.hasFgPlayAS = true;
            }
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opServ = provider.GetService<IOptionService>();
            // Not allowed on the Quaneno3 family or on Series2 chips.
            if (opServ.ChipFamily == ChipFamily.Quaneno3 || opServ.ChipGroup == ChipGroup.Series2)
            {
                ec.Add(Location, QCodeErrorId.WAIT_M_N_NOT_SUPPORTED);
            }

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Only IsBg1 and IsBg2 choose the background commands; every other case emits
            // FG_WaitMN.
            if (IsBg1)
                return new NyasmCommand("BG1_WaitMN");
            else if (IsBg2)
                return new NyasmCommand("BG2_WaitMN");
            else
                return new NyasmCommand("FG_WaitMN");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.Function, PathType.Invalid }; }
        }
    }
}
