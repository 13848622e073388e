/*
 * Maps PlaySpeed rates to byte codes in two separate tables, each filled in its constructor with
 * the same 27 speeds from 20.0K down to 3.8K. Both derive from Dictionary, so any PlaySpeed that
 * is not listed, such as F24000, is simply absent. The indexer throws KeyNotFoundException for
 * such a speed, so a caller whose speed may fall outside this set needs TryGetValue or
 * ContainsKey.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// Coarse table whose codes stay between 0 and 15, so several speeds collapse onto one code.
    /// Everything from 20.0K to 13.3K yields 0, 10.0K and 9.2K both yield 3, and 4.4K down to 3.8K
    /// all yield 15.
    /// </summary>
    class PlaySpeedTable_NY3LA : System.Collections.Generic.Dictionary<PlaySpeed, byte>
    {
        public PlaySpeedTable_NY3LA()
        {
            this[PlaySpeed.F20000] = 0;
            this[PlaySpeed.F17100] = 0;
            this[PlaySpeed.F15000] = 0;
            this[PlaySpeed.F13300] = 0;
            this[PlaySpeed.F12000] = 1;
            this[PlaySpeed.F10900] = 2;
            this[PlaySpeed.F10000] = 3;
            this[PlaySpeed.F9200] = 3;
            this[PlaySpeed.F8600] = 4;
            this[PlaySpeed.F8000] = 5;
            this[PlaySpeed.F7500] = 6;
            this[PlaySpeed.F7100] = 7;
            this[PlaySpeed.F6700] = 7;
            this[PlaySpeed.F6300] = 8;
            this[PlaySpeed.F6000] = 9;
            this[PlaySpeed.F5700] = 10;
            this[PlaySpeed.F5500] = 10;
            this[PlaySpeed.F5200] = 11;
            this[PlaySpeed.F5000] = 12;
            this[PlaySpeed.F4800] = 13;
            this[PlaySpeed.F4600] = 14;
            this[PlaySpeed.F4400] = 15;
            this[PlaySpeed.F4300] = 15;
            this[PlaySpeed.F4100] = 15;
            this[PlaySpeed.F4000] = 15;
            this[PlaySpeed.F3900] = 15;
            this[PlaySpeed.F3800] = 15;
        }
    }

    /// <summary>
    /// Fine-grained table that gives each speed its own code in declaration order, from 0 for 20.0K
    /// up to 26 for 3.8K, so a lower rate always gets a higher code.
    /// </summary>
    class PlaySpeedTable_EV_NY3LA : System.Collections.Generic.Dictionary<PlaySpeed, byte>
    {
        public PlaySpeedTable_EV_NY3LA()
        {
            this[PlaySpeed.F20000] = 0;
            this[PlaySpeed.F17100] = 1;
            this[PlaySpeed.F15000] = 2;
            this[PlaySpeed.F13300] = 3;
            this[PlaySpeed.F12000] = 4;
            this[PlaySpeed.F10900] = 5;
            this[PlaySpeed.F10000] = 6;
            this[PlaySpeed.F9200] = 7;
            this[PlaySpeed.F8600] = 8;
            this[PlaySpeed.F8000] = 9;
            this[PlaySpeed.F7500] = 10;
            this[PlaySpeed.F7100] = 11;
            this[PlaySpeed.F6700] = 12;
            this[PlaySpeed.F6300] = 13;
            this[PlaySpeed.F6000] = 14;
            this[PlaySpeed.F5700] = 15;
            this[PlaySpeed.F5500] = 16;
            this[PlaySpeed.F5200] = 17;
            this[PlaySpeed.F5000] = 18;
            this[PlaySpeed.F4800] = 19;
            this[PlaySpeed.F4600] = 20;
            this[PlaySpeed.F4400] = 21;
            this[PlaySpeed.F4300] = 22;
            this[PlaySpeed.F4100] = 23;
            this[PlaySpeed.F4000] = 24;
            this[PlaySpeed.F3900] = 25;
            this[PlaySpeed.F3800] = 26;
        }
    }
}
