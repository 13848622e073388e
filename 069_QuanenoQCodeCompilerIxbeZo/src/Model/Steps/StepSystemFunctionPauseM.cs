/*
 * Compiles a PauseM step into one M_QCI_PauseM command with no arguments. collectInformation sets
 * PAUSEM, and validate reports ConfigRequired unless some PlayM config is set. codegen reads no
 * state, so the step keeps no fields and the calls share nothing beyond the config service.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionPauseM : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var configs = provider.GetService<IProgramConfigService>();

            configs.Set(ConfigId.PAUSEM);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errors = provider.GetService<IErrorCollect>();
            IProgramConfigService configs = provider.GetService<IProgramConfigService>();

            // PlayM is a group of configs, and any one of them satisfies this check.
            if (!configs.IsAnySet(CompositeConfigId.PLAYM))
            {
                errors.Add(this.Location, QCodeErrorId.ConfigRequired, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PauseM");
        }

        /// <summary>
        /// The same nine forbidden path kinds as the other step types here.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.I3C_Timeout,
                    PathType.I3D_Scene,
                    PathType.I3E_CntRPass,
                    PathType.I3F_MidiEvt,
                    PathType.TitleSetting,
                    PathType.RoundStComp,
                    PathType.PauseResume,
                    PathType.SceneChanged,
                    PathType.SceneChanging,
                };
            }
        }
    }
}
