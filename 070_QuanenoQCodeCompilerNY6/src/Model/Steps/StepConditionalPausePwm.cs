/*
 * Compiles a conditional step into an m_qci_jmppwmpause jump. Validation requires a PWMOUT
 * configuration and then defers to the conditional base. Information gathering is left entirely to
 * the base class. Code generation emits the jump and then the false-path code into one collection.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class StepConditionalPausePwm : StepConditionalBase
    {
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
        }

        /// <summary>
        /// Reports _503 naming PWMOut when no PWMOUT setting is on, then still runs the base
        /// checks, so errors from both can appear for the same step.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();

            if (!programConfigService.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(Location, QCodeErrorId._503, "PWMOut");
            }

            base.validate(ec, provider);
        }        

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var collection = new NyasmCodeCollection();

            // The jump's operands are FBG followed by the parameters built from the true path's
            // text; the false path is appended afterwards into the same collection, so the jump
            // always comes first.
            collection.AddCode(
                new NyasmCommand("m_qci_jmppwmpause", new INyasmExpression[] { FBG }.Concat(PathUtils.ConvertToPathParameter(provider, TruePath.Text)).ToArray())
                );

            this.codegenFalsePath(collection, provider);

            return collection;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.OSD,
                    PathType.FRAMEOSD, 
                    PathType.HLINEOSD,
                    PathType.FLICKEROSD,
                    PathType.CYCLICOSD,
                    PathType.FG_TIMERB_INT, 
                    PathType.LOUDNESS_FRONT_SERVICE };
            }
        }
    }
}
