using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionPause : StepSystemFunction
    {
        public NY9TOperand Thread { get; set; }
        public override void collectInformation(IServiceProvider provider)
        {
            var symtable = provider.GetService<IOptionService>();
            var config = provider.GetService<IProgramConfig>();
            var vioFile = provider.GetService<IVioFileService>();
            config.Set(ConfigId.PAUSE_DOWN);
            if (vioFile.AllVioFiles.Any())
                config.Set(ConfigId.PAUSEA);
            if (Thread == null)
            {
                config.Set(ConfigId.PAUSE_FG);
                config.Set(ConfigId.PAUSE_BG1);
                config.Set(ConfigId.PAUSE_BG2);
                config.Set(ConfigId.PAUSED_FG);
                config.Set(ConfigId.PAUSED_BG1);
                config.Set(ConfigId.PAUSED_BG2);
                
            }
            else switch (Thread.NumberValue)
            {
                case 0:
                    config.Set(ConfigId.PAUSE_FG);
                    config.Set(ConfigId.PAUSED_FG);
                    break;
                case 1:
                    config.Set(ConfigId.PAUSE_BG1);
                    config.Set(ConfigId.PAUSED_BG1);
                    break;
                case 2:
                    config.Set(ConfigId.PAUSE_BG2);
                    config.Set(ConfigId.PAUSED_BG2);
                    break;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (Thread != null)
            {
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
            }
            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.CannotInsideInterrupt, "Pause(n)");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Pause"
                , Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue)
#if ENABLE_TEST
                , CodegenHelper.AsExpressionString(this)
#endif
               );
        }

        protected override IEnumerable<PathType> ForbiddenPaths => new PathType[]
        {
            PathType.TimeBase, PathType.TimeBaseV, PathType.TimeBaseA, PathType.TimeBaseD, PathType.TimeBaseFg
        };
    }
}
