/*
 * Compiles a mute-off step into M_QCI_MidChMuteOff for the given channel, or for the value 15 when
 * no channel is given. collectInformation only sets MIDI_MUTE. validate requires a PlayM config
 * and, if a channel is present, one written as a number. codegen emits one command, or two when
 * the NY5Compatible option is on. No state is cached between the calls.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionMuteOff : StepSystemFunction
    {
        public StepSystemFunctionMuteOff()
        {
        }

        /// <summary>
        /// Optional; when it is null, codegen uses 15 in place of a channel index.
        /// </summary>
        public Operand Channel
        {
            get;
            set;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var configs = provider.GetService<IProgramConfigService>();

            configs.Set(ConfigId.MIDI_MUTE);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errors = provider.GetService<IErrorCollect>();
            IProgramConfigService configs = provider.GetService<IProgramConfigService>();

            if (!configs.IsAnySet(CompositeConfigId.PLAYM))
            {
                errors.Add(this.Location, QCodeErrorId.ConfigRequired, "PlayM");
            }

            if (this.Channel != null)
            {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedMelodyChannels, Info.MelodyChannelsText_NumberOnly), new Operand[] { this.Channel })
                    .PopulateTo(errors);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();

            // This mode emits two commands, for ch and ch + 4, and does not remap channel 10. For
            // example, channel 2 gives 1 and 5, channel 10 gives 9 and 13, and no channel gives 15
            // and 19.
            if (options.NY5Compatible)
            {
                var result = new NyasmCodeCollection();
                int ch = (this.Channel != null) ? this.Channel.NumberValue - 1 : 15;

                result.AddCode(new NyasmCommand("M_QCI_MidChMuteOff", CodegenHelper.AsExpression(ch)))
                      .AddCode(new NyasmCommand("M_QCI_MidChMuteOff", CodegenHelper.AsExpression(ch + 4)));

                return result;
            }


            int channel;

            if (this.Channel != null)
            {
                // Outside that mode, channel 10 maps to 7 and every other channel n maps to n-1,
                // so channel 4 gives 3.
                channel = (this.Channel.NumberValue == 10) ? 7 : this.Channel.NumberValue - 1;
            }
            else
            {
                channel = 15;
            }


            return new NyasmCommand("M_QCI_MidChMuteOff", CodegenHelper.AsExpression(channel));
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
