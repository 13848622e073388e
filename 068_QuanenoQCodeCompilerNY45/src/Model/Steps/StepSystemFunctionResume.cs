/*
 * Compiles a Resume step, the counterpart of Pause. `collectInformation` records the needed resume
 * routines as `IProgramConfig` flags, based on the optional thread, whether vio files exist, and
 * the chip family, group and voice-slave support. `validate` checks that `Thread`, when given, is
 * a valid thread operand. `codegen` emits `Resume` with the thread number, or 3 when none is
 * given. The step is barred from subroutines and interrupt routines.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.CodeGen;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;


/**********************************************
Resume V
Resume 1
Resume 2
Resume 3
Resume D1
Resume D2
Resume D3
Resume V 1
Resume V 2
Resume V 3
Resume V 4
Resume MP3
Resume A
**********************************************/
namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
    internal class StepSystemFunctionResume : StepSystemFunction,IUsageRestrictedStep {
       

        public StepSystemFunctionResume() {
          
        }

        /// <summary>
        /// Optional thread. Null raises every thread flag pair and encodes as 3 in the command.
        /// </summary>
        public Operand Thread { get; set; }

        public override void collectInformation(IServiceProvider provider) {
            var optService = provider.GetService<IOptionService>();
            var cfgService = provider.GetService<IProgramConfig>();
            var vioFileSvices = provider.GetService<IVioFileService>();

             // general
            cfgService.hasResumeUp = true;
            
            // `hasResumeA` depends only on whether any vio file exists.
            if (vioFileSvices.AllVioFiles.Any()) {
                cfgService.hasResumeA = true;
            }


            if (Thread == null) {
                cfgService.hasResume1 = true;
                cfgService.hasResume2 = true;
                cfgService.hasResume3 = true;
                cfgService.hasResumeD1 = true;
                cfgService.hasResumeD2 = true;
                cfgService.hasResumeD3 = true;
            }
            else{
                // Threads 0–2 map to the 1/D1, 2/D2 and 3/D3 pairs. Other numbers raise nothing
                // here and are left to validate's thread rule.
                switch (Thread.NumberValue) {
                    case 0: cfgService.hasResume1 = true; cfgService.hasResumeD1 = true; break;
                    case 1: cfgService.hasResume2 = true; cfgService.hasResumeD2 = true; break;
                    case 2: cfgService.hasResume3 = true; cfgService.hasResumeD3 = true; break;
                }
            }
            

            // voice
            if (optService.ChipFamily == ChipFamily.N3) {
                cfgService.hasResumeV = true;
            }
            else if(optService.ChipGroup == ChipGroup.ME) {
                cfgService.hasResumeV = true;
                cfgService.hasResumeT = true;
            }
            else if (optService.Body.Supports(HardwareFunction.VoiceSlave)) {
                cfgService.hasResumeV1 = true;
                cfgService.hasResumeV2 = true;
                cfgService.hasResumeV3 = true;
                cfgService.hasResumeV4 = true;
                cfgService.hasResumeM = true;
            }

            
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            ParameterRules.Apply(ParameterRules.IsThread(), Thread)
                          .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            // The value 3 means no specific thread, matching the all-threads flags set in
            // `collectInformation`.
            return new NyasmCommand("Resume", Thread==null ? CodegenHelper.AsExpression(3): CodegenHelper.AsExpression(Thread.NumberValue));
        }

        protected override IEnumerable<Quaneno.QCode.Compiler.PathType> ForbiddenPaths {
            get {
                return new PathType[] { PathType.Subroutine, PathType.InterruptRoutine };
            }
        }
    }
}
