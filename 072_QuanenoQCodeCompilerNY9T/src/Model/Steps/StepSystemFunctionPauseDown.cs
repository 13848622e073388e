/*
 * Emits PauseDown after recording the PAUSE_DOWN program flag. validate requires the selected body
 * to support the OUT2 port and rejects use inside an interrupt.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionPauseDown: StepSystemFunction
    {
        public StepSystemFunctionPauseDown()
	    {
	    }

	    public override void collectInformation(IServiceProvider provider)
	    {
            provider.GetService<IProgramConfig>().Set(ConfigId.PAUSE_DOWN);
	    }

	    public override void validate(IErrorCollect ec, IServiceProvider provider)
	    {
            // The two checks are independent, so a step inside an interrupt on a body without OUT2
            // support yields two errors.
            if(!provider.GetService<IOptionService>().Body.Supports(HardwareFunction.OUT2_PORT))
		        ec.Add(Location, QCodeErrorId.UNSUPPORTED_HARDWARE);
			
            if(InInterrupt)
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_IN_PATH, "PauseDown");
	    }

	    public override INyasmCode codegen(IServiceProvider provider)
	    {
            return new NyasmCommand("PauseDown");
	    }
    }
}
