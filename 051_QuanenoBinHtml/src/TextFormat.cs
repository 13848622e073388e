/*
 * Turns raw numbers into display text with a unit suffix. Each method picks a scale by comparing
 * against 1000 and 1,000,000, and string.Format applies the current culture's decimal separator.
 */
namespace Quaneno.Bin.Html
{
    internal class TextFormat
    {
        public static string ConvertToStrTime(long muteTimeInMs)
        {
            // 500 gives "500ms"; 1500 gives 1.5 seconds, shown as "1.50s".
            if (muteTimeInMs < 1000) //< 1s
            {
                return string.Format("{0:##0}ms", muteTimeInMs);
            }
            else
            {
                return string.Format("{0:##0.00}s", muteTimeInMs / (float)1000);
            }
        }

        public static string ConvertToPlaySpeedText(double playSpeed, int float_width = 1)
        {
            string str;
            // float_width sets the number of decimals: 1 builds "{0:0.0}", so 2500 gives "2.5K";
            // the comparisons are strict, so exactly 1000 gives "1000.0".
            string Fmt = "0:0.";
            for (int i = 0; i < float_width; i++)
            {
                Fmt += "0";
            }
            Fmt = "{" + Fmt + "}";
            if (playSpeed > 1000 * 1000)
            {
                str = string.Format(Fmt + "M", playSpeed / (1000 * 1000));
            }
            else if (playSpeed > 1000)
            {
                str = string.Format(Fmt + "K", playSpeed / 1000);
            }
            else
            {
                str = string.Format(Fmt, playSpeed);
            }
            return str;
        }

        public static string ConvertToFrequency(double frequency)
        {
            string str;
            // 2,000,000 gives "2.00 MHz", and exactly 1000 stays "1000.00 Hz" because the test is
            // strict.
            if (frequency > 1000 * 1000)
            {
                str = string.Format("{0:0.00} MHz", frequency / (1000 * 1000));
            }
            else if (frequency > 1000)
            {
                str = string.Format("{0:0.00} KHz", frequency / 1000);
            }
            else
            {
                str = string.Format("{0:0.00} Hz", frequency);
            }
            return str;
        }
    }
}
