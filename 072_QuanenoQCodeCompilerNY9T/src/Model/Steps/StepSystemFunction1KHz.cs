using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunction1KHz : StepSystemFunction
    {
        private NY9TOperand target;
        public NY9TOperand Target
        {
            get { return target; }
            set { target = value; }
        }

        
        public Operand TimeInMs { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var symtable = provider.GetService<IOperandService>();
            var config = provider.GetService<IProgramConfig>();
            symtable.findOperand(target);
            config.Set(ConfigId.STOP);
            config.Set(ConfigId.USE_1KHZ);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var symtableOperand = provider.GetService<IOperandService>();

            symtableOperand.validateOperand(ec, target);

            ParameterRules.Apply(ParameterRules.OfType(SymbolType.T1).Values(Enumerable.Range(0, 16).Select(x => x * 1000), "0 ~ 15s"), TimeInMs).PopulateTo(ec);

            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.CannotInsideInterrupt, "Px.n=1kHz");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Px@n_1KHz"
                , CodegenHelper.AsExpression(target.PinValue.Port)
                , CodegenHelper.AsExpression(target.PinValue.Feet)
                , CodegenHelper.AsExpression(TimeInMs.NumberValue / 1000)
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
