/*
 * Column showing the play speed of a sentence step, scaled to k or M. It takes the step's own
 * speed offset first. Only when that is zero does it find the step's voice or mute section and
 * walk the fallback chain in GetPlaySpeedOption.
 */
using System;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class SentencePlaySpeedColumn : TableColumn
    {
        /// <summary>
        /// Section type value that selects the voice section list; every other type uses the mute
        /// list.
        /// </summary>
        private const int VoiceType = 0;

        public SentencePlaySpeedColumn(OptionItem option) : base(option, false)
        {

        }


        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            double speed = 0;
            var result = target.GetOption(OptionItem.ST_SpeedOffset);
            if(result != null)
            {
                // This direct step offset is used as is, without TrimPercentage scaling.
                speed = ((ITypeResult<int>) result).Value;
            }

            if (Math.Abs(speed) < 0.1)
            {
                var sectionIndex = target.GetOption(OptionItem.SP_SectionIndex).GetValue();

                var sectionType = target.GetOption(OptionItem.SP_SectionType).GetValue();
                if (sectionType == VoiceType)
                {
                    var sections = binfile.GetVoiceSection();
                    // An index past the end of the list gives a message text instead of a speed.
                    if (sectionIndex >= sections.Count)
                    {
                        return new GeneralResult("unknown voice section", 0);
                    }
                    speed = GetPlaySpeed(target,sections[sectionIndex],binfile);

                }
                else
                {
                    var sections = binfile.GetMuteSection();
                    if (sectionIndex >= sections.Count)
                    {
                        return new GeneralResult("unknown mute section",0);
                    }
                    speed = GetPlaySpeed(target, sections[sectionIndex], binfile);
                }
                
            }

            string text;
            // Example: 2500000 gives "2.5M", 16000 gives "16.0k" and 800 gives "800.0".
            if (speed > 1000000.0)
            {
                text = string.Format("{0:0.0}M", speed / 1000000.0);
            }
            else if (speed > 1000.0)
            {
                text = string.Format("{0:0.0}k", speed / 1000.0);
            }
            else
            {
                text = string.Format("{0:0.0}", speed);
            }

            // Value and raw text come from the step offset result, which can be null even when the
            // text comes from a fallback.
            return new ChangeTextResult(text, result);
        }

        private double GetPlaySpeed(IGetOptionable step, IGetOptionable section, IBinFileWarp binfile)
        {            
            var value = GetPlaySpeedOption(step, section, binfile);
            return value;
        }

        /// <summary>
        /// Returns the first non-zero of three sources: the step offset times TrimPercentage, the
        /// section offset times TrimPercentage, then the project PI_PlaySpeed unscaled. It returns
        /// 0 when none is set.
        /// </summary>
        private double GetPlaySpeedOption(IGetOptionable step, IGetOptionable section, IBinFileWarp binfile)
        {
            double value = 0;
            var result = step.GetOption(OptionItem.ST_SpeedOffset);
            if (result != null)
            {
                value = ((ITypeResult<int>)result).Value;
            }
            if (Math.Abs(value) > 0.1)
            {
                return value * binfile.TrimPercentage;
            }

            result = section.GetOption(OptionItem.ST_SpeedOffset);
            if (result != null)
            {
                value = ((ITypeResult<int>)result).Value;
            }
            if (Math.Abs(value) > 0.1)
            {
                return value * binfile.TrimPercentage;
            }

            result = binfile.GetOption(OptionItem.PI_PlaySpeed);
            if (result != null)
            {
                value = ((ITypeResult<double>)result).Value;
            }
            if (Math.Abs(value) > 0.1)
            {
                return value;
            }

            return 0;
        }
    }
}
