/*
 * Maps each PlaySpeed to a four-bit code from 0x0 to 0xF, and the codes never rise as the speed
 * names fall. F13300 and every higher speed share 0xF, and F4400 and every lower speed share 0x0.
 * Some neighbours also share a code, such as F10000 and F9200 at 0xC. A speed missing here makes
 * the indexer throw.
 */
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal class PlaySpeedTable_NY3AC : Dictionary<PlaySpeed, byte>
    {
        public PlaySpeedTable_NY3AC()
        {
            this[PlaySpeed.F20000] = 0xF;
            this[PlaySpeed.F17100] = 0xF;
            this[PlaySpeed.F15000] = 0xF;
            this[PlaySpeed.F13300] = 0xF;
            this[PlaySpeed.F12000] = 0xE;
            this[PlaySpeed.F10900] = 0xD;
            this[PlaySpeed.F10000] = 0xC;
            this[PlaySpeed.F9200] = 0xC;
            this[PlaySpeed.F8600] = 0xB;
            this[PlaySpeed.F8000] = 0xA;
            this[PlaySpeed.F7500] = 0x9;
            this[PlaySpeed.F7100] = 0x8;
            this[PlaySpeed.F6700] = 0x8;
            this[PlaySpeed.F6300] = 0x7;
            this[PlaySpeed.F6000] = 0x6;
            this[PlaySpeed.F5700] = 0x5;
            this[PlaySpeed.F5500] = 0x5;
            this[PlaySpeed.F5200] = 0x4;
            this[PlaySpeed.F5000] = 0x3;
            this[PlaySpeed.F4800] = 0x2;
            this[PlaySpeed.F4600] = 0x1;
            this[PlaySpeed.F4400] = 0x0;
            this[PlaySpeed.F4300] = 0x0;
            this[PlaySpeed.F4100] = 0x0;
            this[PlaySpeed.F4000] = 0x0;
            this[PlaySpeed.F3900] = 0x0;
            this[PlaySpeed.F3800] = 0x0;
        }
    }
}
