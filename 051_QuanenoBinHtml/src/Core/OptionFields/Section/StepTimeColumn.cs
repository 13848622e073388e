/*
 * Column that sums the playing time of consecutive sentence steps and shows the total only on the
 * step that ends a group. For each step it finds the voice or mute section named by
 * SP_SectionIndex and SP_SectionType, then works out that section's length and play speed. It adds
 * length divided by speed times 1000 to a running total kept in the instance. Steps must therefore
 * be passed in order, with one instance per table. Section lists are fetched from the file once
 * and cached.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Html.Core.Util;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class StepTimeColumn : TimeColumn
    {
        /// <summary>
        /// Section type value that selects voice sections; any other value means mute.
        /// </summary>
        private const int VoiceType = 0;

        /// <summary>
        /// Running total in milliseconds since the last step with ST_ResetCount set.
        /// </summary>
        private double _totalTime;

        /// <summary>
        /// Blank result shown on steps that do not end a group.
        /// </summary>
        private class DefaultOptionResult : GeneralResult
        {
            public DefaultOptionResult() : base("", 0)
            {
            }
        }

        private IList<ISectionItem> _voiceSections;
        private IList<ISectionItem> _muteSections;

        public StepTimeColumn() : base(false)
        {

        }

        /// <summary>
        /// Sealed and never reached here, because GetOption below takes lengths from the sections
        /// itself.
        /// </summary>
        protected sealed override int GetLength(IGetOptionable target)
        {
            throw new NotSupportedException();
        }

        public sealed override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            bool resetCounter = ((ITypeResult<bool>) target.GetOption(OptionItem.ST_ResetCount)).Value;

            var sectionIndex = target.GetOption(OptionItem.SP_SectionIndex).GetValue();
            var type = target.GetOption(OptionItem.SP_SectionType).GetValue();

            double playspeed;
            int length;


            if (type == VoiceType)
            {
                var voicesections = GetVoiceSection(binfile);

                // An out-of-range index returns a message and adds nothing to the running total.
                if (sectionIndex >= voicesections.Count)
                {
                    return new GeneralResult("unknown voice section",0);
                }

                playspeed = GetPlaySpeed(target, voicesections[sectionIndex], binfile);
                length = GetVoiceLength(target, voicesections[sectionIndex],binfile);
            }
            else
            {
                var mutesections = GetMuteSection(binfile);

                if (sectionIndex >= mutesections.Count)
                {
                    return new GeneralResult("unknown mute section",0);
                }

                playspeed = GetPlaySpeed(target, mutesections[sectionIndex],binfile);
                length = GetMuteLength(target,mutesections[sectionIndex],binfile);
            }
            // The play speed is truncated to an unsigned integer before dividing. Example: length
            // 8000 at speed 16000 adds 500 ms.
            _totalTime += TimeCalculation(length, (uint)playspeed);
            if (resetCounter)
            {

                // The total is formatted, returned with its whole-millisecond value, and cleared
                // so the next group starts at zero.
                string text = TrimVoiceTime.CountSecond(_totalTime, 0, false,true);
                int totalTime = (int) _totalTime;
                _totalTime = 0;
                return new GeneralResult(text, totalTime);
            }

            return new DefaultOptionResult();            
        }

        /// <summary>
        /// Fetched on the first call and reused for every later step.
        /// </summary>
        private IList<ISectionItem> GetVoiceSection(IBinFileWarp binfile)
        {
            if (_voiceSections == null)
            {
                _voiceSections = binfile.GetVoiceSection();
            }
            return _voiceSections;
        }


        private IList<ISectionItem> GetMuteSection(IBinFileWarp binfile)
        {
            if (_muteSections == null)
            {
                _muteSections = binfile.GetMuteSection();
            }
            return _muteSections;
        }

        /// <summary>
        /// Voice length is the section's data length, plus its MS_Length and VS_LoopAndStop values
        /// when those exist.
        /// </summary>
        protected virtual int GetVoiceLength(IGetOptionable step, ISectionItem section, IBinFileWarp binfile)
        {
            int totalLength = section.GetOption(OptionItem.VS_DataLen).GetValue();

            var result = section.GetOption(OptionItem.MS_Length);
            if (result != null)
            {
                totalLength += result.GetValue();
            }

            result = section.GetOption(OptionItem.VS_LoopAndStop);
            if(result != null)
            {
                totalLength += result.GetValue();               
            }

            return totalLength;
        }

        protected virtual int GetMuteLength(IGetOptionable step, ISectionItem section, IBinFileWarp binfile)
        {
            return section.GetOption(OptionItem.MS_Length).GetValue();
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
                return value*binfile.TrimPercentage;
            }

            result = section.GetOption(OptionItem.ST_SpeedOffset);
            if (result != null)
            {
                value = ((ITypeResult<int>) result).Value;
            }
            if (Math.Abs(value) > 0.1)
            {
                return value * binfile.TrimPercentage;
            }

            result = binfile.GetOption(OptionItem.PI_PlaySpeed);
            if (result != null)
            {
                value = ((ITypeResult<double>) result).Value;
            }
            if (Math.Abs(value) > 0.1)
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// Length divided by rate, times 1000; for example, 4000 at rate 8000 gives 500.
        /// </summary>
        private double TimeCalculation(long second, uint rate)
        {
            return (second/((double) rate))*1000;
        }
    }
}
