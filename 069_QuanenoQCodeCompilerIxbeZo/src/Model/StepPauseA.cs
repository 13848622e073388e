/*
 * Generates an unconditional pause command for action playback, with an optional channel.
 * collectInformation records program-wide flags: PAUSEA always, plus a per-channel flag when a
 * channel between 1 and 8 is given. validate then checks the channel against the supported channel
 * rule and requires that some flag in the PLAYA group is set. codegen returns a single command
 * whose only argument is the zero-based channel, or 8 when the channel is omitted.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepPauseA : StepSystemFunction, INY4plusStep
    {
        #region INY4plusStep メンバ
        public bool SupportsNY4plus { get { return true; } }
        #endregion

        public Operand Channel { get;set; }

        /// <summary>
        /// Unlike the conditional steps, this does not call a base collectInformation.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var programconfig = provider.GetService<IProgramConfigService>();
            programconfig.Set(ConfigId.PAUSEA);

            // Only the values 1 to 8 map to a per-channel flag. Any other number matches no case
            // and sets nothing extra, and validate reports it through the channel rule.
            if (Channel != null)
            {
                switch(Channel.NumberValue)
                {
                    // For example, channel 5 sets ACTION_VIX_CH5 along with PAUSEA.
                    case 1: programconfig.Set(ConfigId.ACTION_VIX_CH1); break;
                    case 2: programconfig.Set(ConfigId.ACTION_VIX_CH2); break;
                    case 3: programconfig.Set(ConfigId.ACTION_VIX_CH3); break;
                    case 4: programconfig.Set(ConfigId.ACTION_VIX_CH4); break;
                    case 5: programconfig.Set(ConfigId.ACTION_VIX_CH5); break;
                    case 6: programconfig.Set(ConfigId.ACTION_VIX_CH6); break;
                    case 7: programconfig.Set(ConfigId.ACTION_VIX_CH7); break;
                    case 8: programconfig.Set(ConfigId.ACTION_VIX_CH8); break;
                }
            }
        }

        /// <summary>
        /// There is no action-file check and no base validation here. Only the channel rule and the
        /// PLAYA group check apply.
        /// </summary>
        public override void validate(IServiceProvider provider)
        {
            var errorSvc = provider.GetService<IErrorCollect>();
            var programConfigSvc = provider.GetService<IProgramConfigService>();

            if (Channel != null)
            {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel), Channel)
                    .PopulateTo(errorSvc);
            }

            if (!programConfigSvc.IsAnySet(CompositeConfigId.PLAYA))
            {
                errorSvc.Add(Location, QCodeErrorId.ProgramConfigIsNotAnySet, "PlayA");
            }
        }

        /// <summary>
        /// The result is a single command rather than a collection, because this step has no
        /// branches. Channel 2 gives argument 1, and no channel gives 8.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PauseA",
                new INyasmExpression[] {
                Channel == null ? CodegenHelper.AsExpression(8) : CodegenHelper.AsExpression(Channel.NumberValue -  1)
            });

        }


        /// <summary>
        /// The step is banned from the same nine path types, P01 to P09, as the conditional action
        /// steps.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.P01, PathType.P02, PathType.P03, PathType.P04,
                    PathType.P05, PathType.P06, PathType.P07, PathType.P08, PathType.P09,
                };
            }
        }
    }
}
