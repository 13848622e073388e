/*
 * Builds NY1 byte codes: one level code per event and a single-byte end code.
 */
namespace Quaneno.ActionConverter.Action
{
    static class NY1BinaryCode
    {
        public static Data Level(double length, float level)
        {
            Data data = new Data();

            // Truncates length to whole ticks. Only exactly 8 ticks (62.5 / 7.8125 = 8, high bit
            // set) or 1 tick (high bit clear) emits a byte; any other count returns empty data.
            int timeBaseCount = (int)(length / NY1SignalConverterDef.TimeBase);
            int outputLevel = GetOutputLevel(level);
            switch (timeBaseCount)
            {
                case 8:
                    data.Add((byte)(outputLevel | 0x80));
                    break;
                case 1:
                    data.Add((byte)(outputLevel & 0x7F));
                    break;
            }
            return data;
        }

        public static Data Ramp(SignalConverterRampEvent rampEvent)
        {
            Data data = new Data();

            return data;
        }

        public static Data End()
        {
            return new Data() { 0x01 };
        }

        /// <summary>
        /// Maps a level downward in three bands, e.g. 100 → 0, 80 → 45, 0 → 127.
        /// </summary>
        private static int GetOutputLevel(float level)
        {
            float tmp = 0f;
            if (level > 95f)
                tmp = 12 - (level - 96) * 3;
            else if (level > 78f && level < 96f)
                tmp = 47 - (level - 79) * 2;
            else
                tmp = 127f - level;
            return (int)tmp;
        }
    }
}
