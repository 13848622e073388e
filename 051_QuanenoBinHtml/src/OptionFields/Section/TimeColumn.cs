/*
 * Abstract column that turns a subclass-supplied length and a play speed into a time string
 * through TrimVoiceTime.CountSecond, with the raw length as the result value. Subclasses provide
 * GetLength. The constructor flag becomes CountSecond's calculation argument, and AllowFloat
 * starts as true.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Util;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    internal abstract class TimeColumn : TableColumn
    {
        private readonly bool _calculation;

        protected abstract int GetLength(IGetOptionable target);
        public bool AllowFloat { get; set; }

        protected TimeColumn(bool calculation)
        {
            _calculation = calculation;
            AllowFloat = true;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            int length = GetLength(target);
            double playSpeed = GetPlaySpeed(target, binfile);
            return new GeneralResult(TrimVoiceTime.CountSecond(length, playSpeed, _calculation, AllowFloat), length);
        }

        private double GetPlaySpeed(IGetOptionable target, IBinFileWrap binfile)
        {
            return GetPlaySpeedFromOption(target, binfile);
        }

        /// <summary>
        /// The target's own SNDPLAY_Speed wins when its magnitude exceeds 0.1 and is scaled by
        /// TrimPercentage; otherwise the bin file's default speed is used as is, or 0 when it is
        /// absent.
        /// </summary>
        private double GetPlaySpeedFromOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var opt = target.GetOption(OptionItem.SNDPLAY_Speed);
            double speed = 0;
            if (opt != null) speed = ((ITypeResult<int>)opt).Value;
            if (System.Math.Abs(speed) > 0.1) return speed * binfile.TrimPercentage;

            opt = binfile.GetOption(OptionItem.SNDPLAY_DefaulSpeed);
            if (opt == null) return 0;
            return ((ITypeResult<double>)opt).Value;
        }
    }
}
