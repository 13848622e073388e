/*
 * Formats numbers with M and k steps. Play speed is shown with one decimal, and frequency with two
 * decimals and an Hz unit.
 */
namespace Quaneno.Bin.Html.Core.Util
{
    class TextFormat
    {
        public static string ConvertToPlaySpeedText(double playSpeed)
        {
            string result;
            // The comparisons are strict: 1000 stays "1000.0" while 1500 becomes "1.5k".
            if (playSpeed > 1e6)
            {
                result = string.Format("{0:0.0}M", playSpeed / 1e6);
            }
            else if (playSpeed > 1000)
            {
                result = string.Format("{0:0.0}k", playSpeed / 1000);
            }
            else
            {
                result = string.Format("{0:0.0}", playSpeed);
            }
            return result;
        }

        public static string ConvertToFrequency(double frequency)
        {
            string result;
            // For example, 2,500,000 gives "2.50 MHz", 1500 gives "1.50 KHz", and exactly 1000
            // gives "1000.00 Hz".
            if (frequency > 1e6)
            {
                result = string.Format("{0:0.00} MHz", frequency / 1e6);
            }
            else if (frequency > 1000)
            {
                result = string.Format("{0:0.00} KHz", frequency / 1000);
            }
            else
            {
                result = string.Format("{0:0.00} Hz", frequency);
            }
            return result;
        }
    }
}
