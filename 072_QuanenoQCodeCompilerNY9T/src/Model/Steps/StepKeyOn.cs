/*
 * Models the key-on step, the counterpart of StepKeyOff. It collects nothing, rejects use inside
 * an interrupt and emits a single KEY_ON command.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepKeyOn: Step
    {
        public StepKeyOn()
	    {
	    }

	    public override void collectInformation(IServiceProvider provider)
	    {
	    }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
	    {
            // The message argument Key_ON names the construct in the error text.
            if (InInterrupt)
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_IN_PATH, "Key_ON");
	    }

	    public override INyasmCode codegen(IServiceProvider provider)
	    {
            return new NyasmCommand("KEY_ON");
	    }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            // The list matches StepKeyOff's five forbidden path types, and a fresh array is
            // returned on each read.
            get { return new[] { PathType.AFTER_RELEASE, PathType.BEFORE_PRESS, PathType.BEFORE_RELEASE, PathType.HOLD, PathType.RELEASE }; }
        }
    }
}
