/*
 * Base for columns that turn a length into a time text. Subclasses supply the length, and this
 * class finds the play speed. Both go to TrimVoiceTime.CountSecond together with the calculation
 * flag and AllowFloat. The result's value is the raw length.
 */
using System;
using Quaneno.Bin.Html.Core.Util;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal abstract class TimeColumn : TableColumn
    {
        private readonly bool _calculation;
        /// <summary>
        /// Set to true in the constructor; callers may change it before GetOption.
        /// </summary>
        public bool AllowFloat
        {
            get; set;
        }
        protected TimeColumn(bool calculation)
        {
            _calculation = calculation;
            AllowFloat = true;
        }

        protected abstract int GetLength(IGetOptionable target);

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            int length = GetLength(target);
            double playspeed = GetPlaySpeed(target,binfile);
            return new GeneralResult(TrimVoiceTime.CountSecond(length,playspeed, _calculation, AllowFloat),length);
        }

        private double GetPlaySpeed(IGetOptionable target, IBinFileWarp binfile)
        {                        
            var value = GetPlaySpeedFromOption(target,binfile);
            return value;
        }

        /// <summary>
        /// A non-zero step speed offset, scaled by TrimPercentage, comes first. Otherwise the
        /// project PI_PlaySpeed is used unscaled, or 0 when the project has none. Offsets are
        /// integers, so the 0.1 test means not zero.
        /// </summary>
        private double GetPlaySpeedFromOption(IGetOptionable target,IBinFileWarp binfile)
        {
            var result = target.GetOption(OptionItem.ST_SpeedOffset);
            double value=0;
            if (result != null)
            {
                value = ((ITypeResult<int>) result).Value;
            }
            if (Math.Abs(value) > 0.1)
            {
                return value * binfile.TrimPercentage;
            }
            result = binfile.GetOption(OptionItem.PI_PlaySpeed);
            if (result == null)
            {
                return 0;
            }
            return ((ITypeResult<double>)result).Value;
        }
    }
}
