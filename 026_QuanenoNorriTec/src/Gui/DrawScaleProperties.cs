/*
 * Holds the settings for drawing a scale: an interval's value, its drawn length and the number of
 * minor marks, each settable directly or through the constructors.
 */
namespace Quaneno.NorriTec.Gui
{
    public class DrawScaleProperties
    {
        public DrawScaleProperties()
        {

        }

        public DrawScaleProperties(double IntervalValue, double IntervalLength)
        {
            this.IntervalValue = IntervalValue;
            this.IntervalLength = IntervalLength;
        }

        public DrawScaleProperties(double IntervalValue, double IntervalLength, int MinorScaleCount)
        {
            this.IntervalValue = IntervalValue;
            this.IntervalLength = IntervalLength;
            this.MinorScaleCount = MinorScaleCount;
        }


        public double IntervalValue { get; set; }
        public double IntervalLength { get; set; }

        /// <summary>
        /// Stays 2 unless the three-argument constructor or the setter changes it.
        /// </summary>
        public int MinorScaleCount { get; set; } = 2;
    }
}
