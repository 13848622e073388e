/*
 * Base types for system-function steps: the first only sets the step type to SYS_FUNC. The play
 * base adds start, end and range fields, does nothing during collection and validation, and bars
 * these steps from six path types.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    abstract class StepSystemFunction : Step
    {
        public StepSystemFunction()
            : base()
        {
            base.Type = StepType.SYS_FUNC;
        }
    }

    abstract class StepSystemFunctionPlayBase : StepSystemFunction
    {
        /// <summary>
        /// These public fields keep their defaults unless assigned from outside: 0x00 here, and -1
        /// for PlayStar and PlayEnd below.
        /// </summary>
        public int PlayIndexStarEndOpen = 0x00;

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public int PlayStar = -1;
        public int PlayEnd = -1;

        /// <summary>
        /// A new array is built on each call, listing the path types in which play steps may not
        /// appear.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] 
                {
                    PathType.RESET,
                    PathType.ON_HOST_PLUGGED,
                    PathType.ON_SD_PLUGGED,
                    PathType.TIMER,
                    PathType.WAKEUP,
                    PathType.SLEEP,
                };
            }
        }
    }
} 
