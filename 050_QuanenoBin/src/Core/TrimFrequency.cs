/*
 * Holds a trim target frequency and its tolerance; only code in this assembly can create one or
 * change its values.
 */
namespace Quaneno.Bin.Core
{
    public class TrimFrequency
    {
        internal TrimFrequency(double frequency, double tolerance)
        {
            Frequency = frequency;
            Tolerance = tolerance;
        }

        public double Frequency { get; internal set; }

        public double Tolerance { get; internal set; }
    }
}
