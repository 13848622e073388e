/*
 * Models the RxOff system call, which has no arguments and is emitted as M_QCI_RxOff. It flags
 * IR_RX, requires the Ir option to be enabled, and is forbidden in interrupt, Rx and timer paths.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionRxOff : StepSystemFunction
    {
        public StepSystemFunctionRxOff()
        {
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            // Sets the same IR_RX flag as RxOn and ReadRx.
            var configService = provider.GetService<IProgramConfigService>();
            configService.Set(ConfigId.IR_RX);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            // validate
            var os = provider.GetService<IOptionService>();
            // An unset Ir option is treated like IR.Disable and reported with the same error id as
            // RxOn.
            if ( !os.IsOptionSet(OptionId.Ir) || IR.Disable.Equals(os.GetValue(OptionId.Ir)) )
            {
                ec.Add(Location, QCodeErrorId.RxOnOffWithoutRxIr);
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(System.IServiceProvider provider)
        {
            // The argument array is empty, so the command carries no operands.
            return new NyasmCommand("M_QCI_RxOff", new INyasmExpression[] { });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // The same eight forbidden path types as RxOn and ReadRx.
                return new[]
                {
                    PathType.InterruptPressedM1, PathType.InterruptPressedM2,
                    PathType.InterruptPressedSw1, PathType.InterruptPressedSw2,
                    PathType.Rx1, PathType.Rx2,
                    PathType.Timer1, PathType.Timer2,
                };
            }
        }
    }
}
