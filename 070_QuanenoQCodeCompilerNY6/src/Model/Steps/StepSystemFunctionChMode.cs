/*
 * Compiles a channel-mode statement. validate checks the optional Chno operand and accepts only an
 * integer whose value is 2, 4 or 6. collectInformation sets ConfigId.CHMODE in every case. codegen
 * passes Chno.NumberValue to M_QCI_SetChannel.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionChMode : StepSystemFunction
    {
        public Operand Chno { get; set; }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            var optionSrv = provider.GetService<Services.IOptionService>();
            // When Chno is null, no parameter rule is applied and no error is added.
            if (null != Chno)
            {
                // The rule set allows only integer symbols and narrows them to the values 2, 4 and
                // 6, with an empty string passed as the second argument to Values.
                ParameterRules.Apply(
                    ParameterRules.OfType(SymbolType.Integer)
                        .Values(new[] { 2, 4, 6 }, ""),
                    Chno).PopulateTo(ec);
            }
        }
        public override void collectInformation(System.IServiceProvider provider)
        {
            var configSrv = provider.GetService<Services.IProgramConfigService>();
            // The flag does not depend on which channel count was given.
            configSrv.Set(ConfigId.CHMODE);
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // M_QCI_SetChannel var_chno
            return new NyasmCommand("M_QCI_SetChannel", CodegenHelper.AsExpression(Chno.NumberValue));
        }

        /// <summary>
        /// Interrupt path types in which a channel-mode step is forbidden.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.Intr_T1SSR,
                    PathType.Intr_T1SSF,
                    PathType.Intr_T2SSR,
                    PathType.Intr_T2SSF,
                    PathType.Intr_IO0,
                    PathType.Intr_IO1,
                    PathType.Intr_ADL,
                    PathType.Intr_ADH
                };
            }
        }
    }
}
