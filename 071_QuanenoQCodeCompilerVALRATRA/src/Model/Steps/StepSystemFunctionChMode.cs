/*
 * Compiles a channel-mode step: validate requires the Chno operand to be an enumerant with value
 * 2, 4, 6 or 8, and codegen emits M_QCI_SetChannel with that number, recording no configuration.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Quaneno.QCode.Compiler.CodeGen.Nyasm;


    using Validators;

    using Services;
    using Quaneno.QCode.Compiler.Validators;



    internal class StepSystemFunctionChMode : StepSystemFunction {
        public Operand Chno { get; set; }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            IOptionService opts = provider.GetService<IOptionService>();

            ParameterRules.Apply(ParameterRules.Values(ParameterRules.OfType(SymbolType.Enumerant), new int[] { 2, 4, 6, 8 }),
                this.Chno).PopulateTo(ec);
        }

        public override void collectInformation(System.IServiceProvider provider) {}

        /// <summary>
        /// Chno.NumberValue is used as is, so any value outside 2, 4, 6 and 8 must already have
        /// been reported by validate; Chno of 4 emits M_QCI_SetChannel 4.
        /// </summary>
        public override INyasmCode codegen(System.IServiceProvider provider) {
            return new NyasmCommand("M_QCI_SetChannel", new NyasmNumberExpression(this.Chno.NumberValue));
        }
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { 
                    PathType.WHEEL_PATH,
                    PathType.SHIFT_PATH,
                    PathType.WATCH_PATH,
                    PathType.DOUBLETAP_PATH,
                    PathType.LONGPRESS_PATH,
                    PathType.HOTKEY_EVENT};
            }
        }
    }
}
