/*
 * Stops all paths by emitting Stop_All. It records the STOP program flag during collection,
 * rejects use inside an interrupt and forbids the same five path types as the key steps.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionStopAllPath: StepSystemFunction
    {
        public StepSystemFunctionStopAllPath()
	    {
	    }

	    public override void collectInformation(IServiceProvider provider)
	    {
            provider.GetService<IProgramConfig>().Set(ConfigId.STOP);
	    }

	    public override void validate(IErrorCollect ec, IServiceProvider provider)
	    {
            // The interrupt check is separate from ForbiddenPaths, so this step is limited both by
            // interrupt context and by path type.
            if(InInterrupt)
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_IN_PATH, "Stop");
	    }

	    public override INyasmCode codegen(IServiceProvider provider)
	    {
            return new NyasmCommand("Stop_All");
	    }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.AFTER_RELEASE, PathType.BEFORE_PRESS, PathType.BEFORE_RELEASE, PathType.HOLD, PathType.RELEASE }; }
        }
    }
}
