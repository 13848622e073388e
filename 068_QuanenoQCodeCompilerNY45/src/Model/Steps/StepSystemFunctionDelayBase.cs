/*
 * A base for delay steps. During collectInformation it records in the shared program config which
 * contexts need delay support, pairing each delay flag with a stop flag: background 1 with StopD2,
 * background 2 with StopD3, and foreground with StopD1. validate adds no checks, and the step is
 * listed as forbidden in interrupt and background paths.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal abstract class StepSystemFunctionDelayBase : StepSystemFunction, IUsageRestrictedStep
    {
	    protected StepSystemFunctionDelayBase()
		    : base()
	    {
	    }

	    public override void collectInformation(IServiceProvider provider) {
            var programConfig = provider.GetService<IProgramConfig>();

            if (IsBg1) {
                programConfig.hasBg1Delay = true;
                programConfig.hasStopD2 = true;
            }
            else if (IsBg2) {
                programConfig.hasBg2Delay = true;
                programConfig.hasStopD3 = true;
            }
            else if (FgPath is QCodeSubroutine subr) {
                if (subr.UsedInBg1) {
                    programConfig.hasBg1Delay = true;
                    programConfig.hasStopD2 = true;
                }
                if (subr.UsedInBg2) {
                    programConfig.hasBg2Delay = true;
                    programConfig.hasStopD3 = true;
                }
                if (subr.UsedInFg) {
                    programConfig.hasFgDelay = true;
                    programConfig.hasStopD1 = true;
                }
            } else {
                programConfig.hasFgDelay = true;
                programConfig.hasStopD1 = true;
            }
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new PathType[] { PathType.INTERRUPT, PathType.BACKGROUND }; }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
        }
    }
}
