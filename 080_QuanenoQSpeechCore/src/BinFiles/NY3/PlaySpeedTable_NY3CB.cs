/*
 * Builds a fixed lookup from PlaySpeed values to one-byte codes for NY3CB files, filled entirely
 * in the constructor so each instance is ready to query.
 */
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal class PlaySpeedTable_NY3CB : Dictionary<PlaySpeed, byte> {

        /// <summary>
        /// Codes fall by one from 0x1B to 0 as the key's numeric suffix falls, giving 28 entries;
        /// looking up an unlisted PlaySpeed throws KeyNotFoundException.
        /// </summary>
        public PlaySpeedTable_NY3CB() {

            // Indexer assignment overwrites instead of throwing, so a repeated key would keep its
            // last code.
            this[PlaySpeed.F24000] = 0x1B;
                                    
            this[PlaySpeed.F20000] = 0x1A;
                                    
            this[PlaySpeed.F17100] = 0x19;
                                    
            this[PlaySpeed.F15000] = 0x18;

            this[PlaySpeed.F13300] = 0x17;

            this[PlaySpeed.F12000] = 0x16;

            this[PlaySpeed.F10900] = 0x15;

            this[PlaySpeed.F10000] = 0x14;

            this[PlaySpeed.F9200] = 0x13;

            this[PlaySpeed.F8600] = 0x12;

            this[PlaySpeed.F8000] = 0x11;

            this[PlaySpeed.F7500] = 0x10;

            // The sequence continues in decimal: 15 is 0x0F, one below 0x10.
            this[PlaySpeed.F7100] = 15;

            this[PlaySpeed.F6700] = 14;

            this[PlaySpeed.F6300] = 13;

            this[PlaySpeed.F6000] = 12;

            this[PlaySpeed.F5700] = 11;

            this[PlaySpeed.F5500] = 10;

            this[PlaySpeed.F5200] = 9;

            this[PlaySpeed.F5000] = 8;

            this[PlaySpeed.F4800] = 7;

            this[PlaySpeed.F4600] = 6;

            this[PlaySpeed.F4400] = 5;

            this[PlaySpeed.F4300] = 4;

            this[PlaySpeed.F4100] = 3;

            this[PlaySpeed.F4000] = 2;

            this[PlaySpeed.F3900] = 1;

            this[PlaySpeed.F3800] = 0;
        }
    }
}
