/*
 * Shared base for the voice play steps, holding the S-mode flag and an optional channel operand.
 * collectInformation records which output line plays voices, whether the direct parent path is a
 * sentence, and which numbered voice channel is used. validate checks the channel against the chip
 * family. Subclasses call these base methods first, then add their own voice lookup and code
 * generation.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    [System.ComponentModel.Browsable(false)]
    internal abstract class StepSystemFunctionPlayVBase : StepSystemFunctionPlayBase , INY4plusStep
    {
        /// <summary>
        /// Fixed at construction; subclasses read it through SMode to choose between the
        /// M_QCI_PlayV and M_QCI_PlayVS commands.
        /// </summary>
        private bool sMode;
        public bool SupportsNY4plus
        {
            get { return true; }
        }

        public StepSystemFunctionPlayVBase(bool sMode)
        {
            this.sMode = sMode;
        }

        protected bool SMode { get { return sMode; } }

        /// <summary>
        /// Optional, and whether it is required, checked or rejected depends on the chip family
        /// tested in validate.
        /// </summary>
        public Operand Channel { get; set; }

        #region ICompilable メンバ

        public override void collectInformation(IServiceProvider provider)
        {
            // このメソッドではstepnumは求まっていないことに注意

            base.collectInformation(provider);

            var programs = provider.GetService<IProgramConfigService>();

            // BGCH
            if (IsBg1)
            {
                programs.Set(ConfigId.BG1_PLAYV);
            }
            else if (IsBg2)
            {
                programs.Set(ConfigId.BG2_PLAYV);
            }
            else if (IsFg)
            {
                programs.Set(ConfigId.FG_PLAYV);
            }

            // SentencePlayContext
            bool isInSentence = false;
            if (ParentPath is Paths.QCodeSentence)
            {
                isInSentence = true;
            }

            if (isInSentence)
            {
                programs.Set(ConfigId.SENTENCE_PLAYV);
            }

            // Only a literal number sets a channel flag, so a channel in another symbol form, or a
            // number outside 0–3, sets none.
            if (this.Channel != null
                && this.Channel.Type == SymbolType.Number)
            {
                switch (this.Channel.NumberValue)
                {
                    case 0: programs.Set(ConfigId.VOICE_CH0); break;
                    case 1: programs.Set(ConfigId.VOICE_CH1); break;
                    case 2: programs.Set(ConfigId.VOICE_CH2); break;
                    case 3: programs.Set(ConfigId.VOICE_CH3); break;
                }
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var error = provider.GetService<IErrorCollect>();

            base.validate(provider);

            var option = provider.GetService<IOptionService>();
            // ML621xx requires a channel, ML620xx rejects one, and other families neither require
            // nor check it.
            if (this.Channel == null)
            {
                if (option.Body.Family == Quaneno.Core.ChipFamily.ML621xx)
                {
                    // ML621xxはMMLのチャネル番号を必須とする。
                    error.Add(Location, QCodeErrorId.CH_MANDATE_ON_ML621xx);
                }
            }
            else
            {
                if (option.Body.Family == Quaneno.Core.ChipFamily.ML621xx)
                {
                    // The channel is checked against Info.SupportedVoiceChannels, using the
                    // channel-only wording for the error text.
                    ParameterRules.Apply(
                        ParameterRules.IsChannel(
                            Info.SupportedVoiceChannels,
                            Info.VoiceChannelsText_ChannelOnly),
                        this.Channel).
                        PopulateTo(error);
                }
                else if (option.Body.Family == Quaneno.Core.ChipFamily.ML620xx)
                {
                    error.Add(Location, QCodeErrorId.CH_COULD_NOT_USE_ON_ML620xx);
                }
            }
        }
        #endregion

        #region IForbiddenPath メンバ
        /// <summary>
        /// The step is refused inside ruby, the three RT paths, if/elseif/else, for and loop, and a
        /// new list is returned on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new List<PathType> {
                    PathType.RUBY, PathType.RT_TOP, PathType.RT_RUBY, PathType.RT_BODY,
                    PathType.IF, PathType.ELSEIF, PathType.ELSE, PathType.FOR, PathType.LOOP};
            }
        }
        #endregion
    }
}
