/*
 * Shows the playback rate of a sentence step with K or M suffixes. The step's own PcmPlaySpeed is
 * used unscaled. When it is unset, the section that SectionNo and SectionType point to is found in
 * the bin file's voice or mute section list, and GetPlaySpeedOption works through its fallback
 * chain.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    class SentencePlaySpeedColumn : TableColumn
    {

        public SentencePlaySpeedColumn(OptionItem option) : base(option)
        {

        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            double playSpeed = 0;
            var playerSpeedOption = target.GetOption(OptionItem.PcmPlaySpeed);
            if (playerSpeedOption != null)
            {
                // PcmPlaySpeed must be an ITypeResult<int> when present; a missing option leaves
                // the speed at 0.
                playSpeed = ((ITypeResult<int>)(playerSpeedOption)).Value;
            }

            if (Math.Abs(playSpeed) < 0.1)
            { // 沒設定
                int sectionIndex = target.GetOption(OptionItem.SectionNo).GetValue();
                int sectionType = target.GetOption(OptionItem.SectionType).GetValue();
                // SectionType 0 selects the voice sections and any other value the mute sections.
                // An index at or past the end returns a message result instead of a speed.
                if (sectionType == 0)
                {
                    var sections = binfile.GetVoiceSection();
                    if (sectionIndex >= sections.Count)
                    {
                        return new GeneralResult("unknown voice section", 0);
                    }
                    playSpeed = GetPlaySpeed(target, sections[sectionIndex], binfile);
                }
                else
                {
                    var sections = binfile.GetMuteSection();
                    if (sectionIndex >= sections.Count)
                    {
                        return new GeneralResult("unknown mute section", 0);
                    }

                    playSpeed = GetPlaySpeed(target, sections[sectionIndex], binfile);
                }
            }

            string formatedText;
            // The thresholds are strict: 16000 gives "16.0K", 1000 stays "1000.0" and 2500000
            // gives "2.5M".
            if (playSpeed > 1000000)
            {
                formatedText = string.Format("{0:0.0}M", playSpeed / 1000000);
            }
            else if (playSpeed > 1000)
            {
                formatedText = string.Format("{0:0.0}K", playSpeed / 1000);
            }
            else
            {
                formatedText = string.Format("{0:0.0}", playSpeed);
            }
            return new ChangeTextResult(formatedText, playerSpeedOption);
        }

        /// <summary>
        /// Delegates unchanged to GetPlaySpeedOption.
        /// </summary>
        private double GetPlaySpeed(IGetOptionable step, IGetOptionable section, IBinFileWrap binfile)
        {
            return GetPlaySpeedOption(step, section, binfile);
        }

        /// <summary>
        /// Tries the step's PcmPlaySpeed, then the section's, each scaled by TrimPercentage, then
        /// the bin file's full sample rate unscaled. It returns 0 if none is above 0.1 in
        /// magnitude. When called from GetOption the step value is already zero, so the section
        /// value is checked first in practice.
        /// </summary>
        private double GetPlaySpeedOption(IGetOptionable step, IGetOptionable section, IBinFileWrap binfile)
        {
            double playSpeed = 0;
            var playerSpeedOption = step.GetOption(OptionItem.PcmPlaySpeed);
            if (playerSpeedOption != null)
            {
                playSpeed = ((ITypeResult<int>)(playerSpeedOption)).Value;
            }

            if (Math.Abs(playSpeed) > 0.1)
            {
                return playSpeed * binfile.TrimPercentage;
            }


            playerSpeedOption = section.GetOption(OptionItem.PcmPlaySpeed);
            if (playerSpeedOption != null)
            {
                playSpeed = ((ITypeResult<int>)(playerSpeedOption)).Value;
            }
            if (Math.Abs(playSpeed) > 0.1)
            {
                return playSpeed * binfile.TrimPercentage;
            }

            playerSpeedOption = binfile.GetOption(OptionItem.fullsamplerate);
            if (playerSpeedOption != null)
            {
                playSpeed = ((ITypeResult<double>)(playerSpeedOption)).Value;
            }
            if (Math.Abs(playSpeed) > 0.1)
            {
                return playSpeed;
            }

            return 0;
        }
    }
}
