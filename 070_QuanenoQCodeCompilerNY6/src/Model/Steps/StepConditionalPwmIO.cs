/*
 * Compiles a conditional step into an m_qci_jmppwmplay jump, checked against the PWMOUT
 * configuration. Validation runs its own check before the conditional base's checks. Code
 * generation puts the jump ahead of the false-path code in one collection.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class StepConditionalPwmIO : StepConditionalBase
    {

        /// <summary>
        /// Gathers nothing and, unlike the pause variant, does not call the base implementation.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();

            // Reports _503 naming PWMOut when no PWMOUT setting is on; the base validation below
            // runs either way.
            if (!programConfigService.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(this.Location, QCodeErrorId._503, "PWMOut");
            }

            base.validate(ec, provider);
        }        

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var collection = new NyasmCodeCollection();

            // Operands are FBG first, then the parameters derived from the true path's text; the
            // false-path code generated next follows this command.
            collection.AddCode(
                new NyasmCommand("m_qci_jmppwmplay", new INyasmExpression[] { FBG }.Concat(PathUtils.ConvertToPathParameter(provider, TruePath.Text)).ToArray())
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
