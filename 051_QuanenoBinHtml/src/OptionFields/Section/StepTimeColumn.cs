/*
 * Computes play time for a run of step rows, each pointing at a voice or mute section of the bin
 * file. Every call adds its step's section time to a running total held in the instance. Only a
 * step with AccumulateTime set prints the total and clears it; other steps show an empty cell. The
 * section lists are fetched from the first bin file and cached, so one instance serves steps of a
 * single file, and the total depends on call order.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.RuleCondition.details;
using Quaneno.Bin.Html.Util;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionFields.Section
{

    internal class StepTimeColumn : TimeColumn
    {
        /// <summary>
        /// Milliseconds summed across calls since the last accumulating step.
        /// </summary>
        double _totalTime;
        IList<ISectionItem> _voiceSections;
        IList<ISectionItem> _muteSections;
        public StepTimeColumn()
            : base(false)
        {

        }

        /// <summary>
        /// Unsupported because GetOption below works out the length itself and never takes the base
        /// path that would call this.
        /// </summary>
        protected sealed override int GetLength(IGetOptionable target)
        {
            throw new NotSupportedException();
        }

        public sealed override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            // AccumulateTime must be a bool option, since the cast would throw otherwise.
            var accum = ((ITypeResult<bool>)target.GetOption(OptionItem.AccumulateTime)).Value;
            int sectionNumber = target.GetOption(OptionItem.SectionNumber).GetValue();

            double playSpeed;
            int second;

            // SectionType 0 selects a voice section; any other value selects a mute section.
            if (target.GetOption(OptionItem.SectionType).GetValue() == 0)
            {

                var voiceSection = GetVoiceSection(binfile);
                // An out-of-range section number returns a text result and adds nothing to the
                // running total.
                if (sectionNumber >= voiceSection.Count)
                    return new GeneralResult("unknown voice section");

                playSpeed = this.GetPlaySpeed(target, voiceSection[sectionNumber], binfile);
                second = this.GetVoiceLength(target, voiceSection[sectionNumber], binfile);
            }
            else
            {

                var muteSection = GetMuteSection(binfile);
                if (sectionNumber >= muteSection.Count)
                    return new GeneralResult("unknown mute section");

                playSpeed = this.GetPlaySpeed(target, muteSection[sectionNumber], binfile);
                second = this.GetMuteLength(target, muteSection[sectionNumber], binfile);

            }

            // Example: length 8000 at speed 16000 adds 8000 / 16000 * 1000 = 500; the speed is cut
            // to a whole number by the uint cast.
            _totalTime += TimeCalculation(second, (uint)playSpeed);

            if (accum)
            {
                // CountSecond gets the total with speed 0 and calculation off, then the total is
                // cleared for the next group of steps.
                var result = TrimVoiceTime.CountSecond(_totalTime, 0, false, AllowFloat);
                _totalTime = 0;
                return new GeneralResult(result, (int)_totalTime);
            }
            else
            {
                return new DefaultOptionResult("");
            }
        }
        /// <summary>
        /// The list from the first bin file is kept and reused on every later call; GetMuteSection
        /// below works the same way.
        /// </summary>
        private IList<ISectionItem> GetVoiceSection(IBinFileWrap binfile)
        {
            if (_voiceSections == null)
            {
                _voiceSections = binfile.GetVoiceSection();
            }
            return _voiceSections;
        }

        private IList<ISectionItem> GetMuteSection(IBinFileWrap binfile)
        {
            if (_muteSections == null)
            {
                _muteSections = binfile.GetMuteSection();
            }
            return _muteSections;
        }

        /// <summary>
        /// The voice length is AddressSec plus the optional mute length and mute MSB length, e.g.
        /// 1000 + 20 + 0 = 1020.
        /// </summary>
        protected virtual int GetVoiceLength(IGetOptionable step, ISectionItem section, IBinFileWrap binfile)
        {
            var value = section.GetOption(OptionItem.AddressSec).GetValue();
            var mute1 = section.GetOption(OptionItem.VoiceMuteLength);
            if (mute1 != null) value += mute1.GetValue();
            var mute = section.GetOption(OptionItem.VoiceMuteMSBLength);
            if (mute != null) value += mute.GetValue();
            return value;
        }

        /// <summary>
        /// Mute sections must carry VoiceMuteLength; its value is the whole length.
        /// </summary>
        protected virtual int GetMuteLength(IGetOptionable step, ISectionItem section, IBinFileWrap binfile)
        {
            return section.GetOption(OptionItem.VoiceMuteLength).GetValue();
        }

        private double GetPlaySpeed(IGetOptionable step, IGetOptionable section, IBinFileWrap binfile)
        {
            return GetPlaySpeedOption(step, section, binfile);
        }

        /// <summary>
        /// Takes the first speed above 0.1 in magnitude from the step, then from the section,
        /// scaling either by the bin file's TrimPercentage. The bin file's default speed is used
        /// unscaled, and 0 is returned when none qualifies.
        /// </summary>
        private double GetPlaySpeedOption(IGetOptionable step, IGetOptionable section, IBinFileWrap binfile)
        {
            double speed = 0;
            var opt = step.GetOption(OptionItem.SNDPLAY_Speed);
            if (opt != null) speed = ((ITypeResult<int>)opt).Value;
            if (Math.Abs(speed) > 0.1) return speed * binfile.TrimPercentage;

            opt = section.GetOption(OptionItem.SNDPLAY_Speed);
            if (opt != null) speed = ((ITypeResult<int>)opt).Value;
            if (Math.Abs(speed) > 0.1) return speed * binfile.TrimPercentage;

            opt = binfile.GetOption(OptionItem.SNDPLAY_DefaulSpeed);
            if (opt != null) speed = ((ITypeResult<double>)opt).Value;
            if (Math.Abs(speed) > 0.1) return speed;


            return 0;
        }
        /// <summary>
        /// Divides the length by the rate and multiplies by 1000, e.g. 8000 / 16000 * 1000 = 500.
        /// </summary>
        private double TimeCalculation(long second, uint rate)
        {
            return (double)second / rate * 1000;
        }

    }
}
