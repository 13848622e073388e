/*
 * Represents WaitTN on the foreground or on one of the two background paths. Collecting
 * information records which path waits, and switches each already-flagged PlayV, PlayM, PlayT or
 * PlayA on that path to its S variant. Validation requires chip group C_2048by1536_20MHz and no
 * interrupt context. Code generation picks BG1_WaitTN, BG2_WaitTN or FG_WaitTN by the same path
 * tests.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionWaitTN : StepSystemFunction
    {
        public StepSystemFunctionWaitTN()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var c = provider.GetService<IProgramConfig>();

            // The S upgrades only see Play flags that are already set. PlayTR's collectInformation
            // does the reverse check on the Wait flags, so the PlayTS flag ends up set whichever
            // of the two steps is processed first.
            if (IsBg1)
            {
                c.hasBg1WaitTN = true;

                if (c.hasBg1PlayV) c.hasBg1PlayVS = true;
                if (c.hasBg1PlayM) c.hasBg1PlayMS = true;
                if (c.hasBg1PlayT) c.hasBg1PlayTS = true;
                if (c.hasBg1PlayA) c.hasBg1PlayAS = true;
            }
            else if (IsBg2)
            {
                c.hasBg2WaitTN = true;

                if (c.hasBg2PlayV) c.hasBg2PlayVS = true;
                if (c.hasBg2PlayM) c.hasBg2PlayMS = true;
                if (c.hasBg2PlayT) c.hasBg2PlayTS = true;
                if (c.hasBg2PlayA) c.hasBg2PlayAS = true;
            }
            else if (FgPath is QCodeSubroutine)
            {
                QCodeSubroutine subro = FgPath as QCodeSubroutine;


                if (subro.UsedInBg1)
                {
                    c.hasBg1WaitTN = true;

                    if (c.hasBg1PlayV) c.hasBg1PlayVS = true;
                    if (c.hasBg1PlayM) c.hasBg1PlayMS = true;
                    if (c.hasBg1PlayT) c.hasBg1PlayTS = true;
                    if (c.hasBg1PlayA) c.hasBg1PlayAS = true;
                }

                if (subro.UsedInBg2)
                {
                    c.hasBg2WaitTN = true;

                    if (c.hasBg2PlayV) c.hasBg2PlayVS = true;
                    if (c.hasBg2PlayM) c.hasBg2PlayMS = true;
                    if (c.hasBg2PlayT) c.hasBg2PlayTS = true;
                    if (c.hasBg2PlayA) c.hasBg2PlayAS = true;
                }

                if (subro.UsedInFg)
                {
                    c.hasFgWaitTN = true;

                    if (c.hasFgPlayV) c.hasFgPlayVS = true;
                    if (c.hasFgPlayM) c.hasFgPlayMS = true;
                    if (c.hasFgPlayT) c.hasFgPlayTS = true;
                    if (c.hasFgPlayA) c.hasFgPlayAS = true;
                }
            }
            else
            {
                c.hasFgWaitTN = true;

                if (c.hasFgPlayV) c.hasFgPlayVS = true;
                if (c.hasFgPlayM) c.hasFgPlayMS = true;
                if (c.hasFgPlayT) c.hasFgPlayTS = true;
                if (c.hasFgPlayA) c.hasFgPlayAS = true;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();

            // The chip group check and the interrupt check are independent, so one WaitTN can
            // report both errors.
            if (optionService.ChipGroup != ChipGroup.C_2048by1536_20MHz)
            {
                ec.Add(Location, QCodeErrorId.ErrorWaitTN);
            }

            if (InInterrupt)
                ec.Add(Location, QCodeErrorId.ErrorApiInInterrupt, "WaitTN");
        }


        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            // IsBg1 is tested first, as in collectInformation. Anything that is neither background
            // path falls through to the FG command, subroutines included.
            if (IsBg1)
                return new NyasmCommand("BG1_WaitTN");

            if (IsBg2)
                return new NyasmCommand("BG2_WaitTN");

            return new NyasmCommand("FG_WaitTN");
        }


    }
}
