/*
 * Compiles a tempo-down step with one literal amount into M_QCI_TempoDn. Collection marks TEMPO.
 * Validation checks the chip family, the literal and its range, and the PLAYM composite config.
 * Codegen passes Data's number value as the single parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Tempo down
    /// </summary>
    class StepSystemFunctionTempoDownData : StepSystemFunction
    {

        public StepSystemFunctionTempoDownData()
        {
        }

        public Operand Data { get; set; }

        /// <summary>
        /// Only sets TEMPO. Data is a literal and is not passed through the operand service, unlike
        /// the register-based steps.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();

            config.Set(ConfigId.TEMPO);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IOptionService optionService = provider.GetService<IOptionService>();
            // Only the VALRATRA family is accepted. The error does not stop validation, so operand and
            // config errors are still reported.
            if (optionService.ChipFamily != Quaneno.Core.ChipFamily.NY7A)
                ec.Add(Location, QCodeErrorId.SupportedOnNy7Only);

            // Data must be exactly one Literal within the range 0 to 50. A register operand or a
            // missing value is reported here, not later.
            QValidate
                .Of(Data)
                    .Apply(
                        r => r.ExactOne().OfType(SymbolType.Literal)
                        .Range(
                            0,
                            50,
                            ""
                        )
                    ).PopulateTo(ec);

            // Checks the PLAYM composite, where the register tempo reads check nine individual
            // flags.
            if (!config.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PlayM");
            }
        }

        /// <summary>
        /// Reads Data.NumberValue directly and assumes validation has passed. For example, a
        /// literal 20 becomes M_QCI_TempoDn with the number 20.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_TempoDn",
                new NyasmNumberExpression(Data.NumberValue, 16, 4)
            );
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.EventAnpCtl,
                    PathType.EventAnpSeq,
                    PathType.EventAnpVibSeq,
                    PathType.EventAnpInt,
                    PathType.EventAnp,
                    PathType.EventAnpTimer
                };
            }
        }
    }
}
