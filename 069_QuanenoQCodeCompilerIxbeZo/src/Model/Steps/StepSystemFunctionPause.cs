/*
 * Compiles a pause step for one thread, or for all three when no thread is given.
 * collectInformation sets pause config flags that later checks read, such as the resume step's
 * check that something can be paused. validate checks a thread operand when one is given, and
 * codegen emits the Pause command with the thread number.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionPause : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }
        public Operand Thread { get; set; }
        public override void collectInformation(IServiceProvider provider) {
            var config = provider.GetService<IProgramConfigService>();
            var actionFile = provider.GetService<IActionFileService>();

            // PAUSE_DOWN is set for every pause; PAUSEA is added only when an action file exists.
            config.Set(ConfigId.PAUSE_DOWN);
            if (actionFile.HasActionFile) {
                config.Set(ConfigId.PAUSEA);
            }
            // A null Thread sets the FG, BG1 and BG2 flags. Thread 0, 1 or 2 sets only the
            // matching flag, and the switch has no default, so any other number sets none.
            if (Thread==null) {
                config.Set(ConfigId.PAUSE_FG);
                config.Set(ConfigId.PAUSE_BG1);
                config.Set(ConfigId.PAUSE_BG2);
            } else {
                switch (Thread.NumberValue) {
                case 0:
                    config.Set(ConfigId.PAUSE_FG);
                    break;
                case 1:
                    config.Set(ConfigId.PAUSE_BG1);
                    break;
                case 2:
                    config.Set(ConfigId.PAUSE_BG2);
                    break;
                }
            }
        }
        public override void validate(IServiceProvider provider) {
            var errors = provider.GetService<IErrorCollect>();
            // Thread is optional, so the thread rule runs only when an operand was given.
            if (Thread!=null) {
                ParameterRules.Apply(
                    ParameterRules.IsThread(), Thread
                ).PopulateTo(errors);
            }
        }
        public override INyasmCode codegen(IServiceProvider provider) {
            // A null Thread is emitted as the literal 3; otherwise the operand's number is passed
            // unchanged.
            return
                new NyasmCommand(FirmwareApi.Pause
                    /* TH  */ , Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue)
                );
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return forbiddenPathFor.Pause;
            }
        }
    }
}
