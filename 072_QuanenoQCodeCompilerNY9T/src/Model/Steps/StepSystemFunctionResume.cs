using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionResume : StepSystemFunction
    {
        public NY9TOperand Thread { get; set; }
        public override void collectInformation(IServiceProvider provider)
        {
            var symtable = provider.GetService<IOptionService>();
            var config = provider.GetService<IProgramConfig>();
            var vioFile = provider.GetService<IVioFileService>();
            config.Set(ConfigId.RESUME_UP);
            if (vioFile.AllVioFiles.Any())
                config.Set(ConfigId.RESUMEA);
            if (Thread == null)
            {
                config.Set(ConfigId.RESUME_FG);
                config.Set(ConfigId.RESUME_BG1);
                config.Set(ConfigId.RESUME_BG2);
                config.Set(ConfigId.RESUMED_FG);
                config.Set(ConfigId.RESUMED_BG1);
                config.Set(ConfigId.RESUMED_BG2);
            }
            else switch (Thread.NumberValue)
            {
                case 0:
                    config.Set(ConfigId.RESUME_FG);
                    config.Set(ConfigId.RESUMED_FG);
                    break;
                case 1:
                    config.Set(ConfigId.RESUME_BG1);
                    config.Set(ConfigId.RESUMED_BG1);
                    break;
                case 2:
                    config.Set(ConfigId.RESUME_BG2);
                    config.Set(ConfigId.RESUMED_BG2);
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
                ec.Add(Location, QCodeErrorId.CannotInsideInterrupt, "Resume(n)");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Resume"
                , Thread == null? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue)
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
