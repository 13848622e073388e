/*
 * Compiles a Pause step. `collectInformation` decides which pause routines the program needs and
 * records each one as a flag in `IProgramConfig`. It bases this on the optional thread, whether
 * any vio files exist, and the chip family, group and voice-slave support. `validate` only checks
 * that `Thread`, when given, is a valid thread operand. `codegen` emits `Pause` with the thread
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;

/**********************************************
Pause V
Pause 1
Pause 2
Pause 3
Pause D1
Pause D2
Pause D3
Pause V 1
Pause V 2
Pause V 3
Pause V 4
Pause MP3
Pause A
**********************************************/
namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
    internal class StepSystemFunctionPause : StepSystemFunction,IUsageRestrictedStep {
        

        public StepSystemFunctionPause() {
           
        }

        /// <summary>
        /// Optional thread operand. When null, the step covers every thread: all three thread flag
        /// pairs are raised and the command argument is 3.
        /// </summary>
        public Operand Thread { get; set; }

        public override void collectInformation(IServiceProvider provider) {

            var optService = provider.GetService<IOptionService>();
            var cfgService = provider.GetService<IProgramConfig>();
            var vioFileSvices = provider.GetService<IVioFileService>();

            // general
            cfgService.hasPauseDown = true;
            

    
            // `hasPauseA` is set only when at least one vio file is known.
            if (vioFileSvices.AllVioFiles.Count() > 0) {
                cfgService.hasPauseA = true;
            }

            if (Thread == null) {
                cfgService.hasPause1 = true;
                cfgService.hasPause2 = true;
                cfgService.hasPause3 = true;
                cfgService.hasPauseD1 = true;
                cfgService.hasPauseD2 = true;
                cfgService.hasPauseD3 = true;
            }
            else {
                // Threads 0, 1 and 2 map to the 1/D1, 2/D2 and 3/D3 flag pairs. Any other number
                // raises no thread flag here, and validate's `IsThread` rule is what reports it.
                switch (Thread.NumberValue) {
                    case 0: cfgService.hasPause1 = true; cfgService.hasPauseD1 = true; break;
                    case 1: cfgService.hasPause2 = true; cfgService.hasPauseD2 = true; break;
                    case 2: cfgService.hasPause3 = true; cfgService.hasPauseD3 = true; break;
                }
            }
    

            // voice
            if (optService.ChipFamily == ChipFamily.N3) {
                cfgService.hasPauseV = true;
            }
            else if(optService.ChipGroup == ChipGroup.ME) {
                cfgService.hasPauseV = true;
                cfgService.hasPauseT = true;
            }
            // This is a separate test, not part of the chip chain above. A voice-slave body
            // therefore adds the V1–V4 and M flags alongside any V/T flags.
            if (optService.Body.Supports(HardwareFunction.VoiceSlave)) {
                cfgService.hasPauseV1 = true;
                cfgService.hasPauseV2 = true;
                cfgService.hasPauseV3 = true;
                cfgService.hasPauseV4 = true;
                cfgService.hasPauseM = true;
            }

        }

        
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            ParameterRules.Apply(ParameterRules.IsThread(),Thread)
                          .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            // A missing thread is encoded as 3, which stands apart from the real thread numbers
            // 0–2.
            return new NyasmCommand("Pause", Thread == null? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue));           
        }

        protected override IEnumerable<Quaneno.QCode.Compiler.PathType> ForbiddenPaths {
            get {
                return new PathType[] { PathType.Subroutine, PathType.InterruptRoutine };
            }
        }
    }
}
