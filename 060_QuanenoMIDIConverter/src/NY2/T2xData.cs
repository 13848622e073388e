/*
 * Output data held as 16-bit words, plus related mode enums.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
    public class T2xData : List<UInt16>
    {
    }

    enum E_T2xDataTickMode
    {
        eM5xDTM_Continueont,
        eM5xDTM_Release,
        eM5xDTM_NoteOn,
        eM5xDTM_NoteOnRelease
    }

    enum E_T2xFileDataFormat
    {
        /// <summary>
        /// Selects which byte of a 16-bit word is meant.
        /// </summary>
        eM5xFDF_HighData,   // 上位8bit
        eM5xFDF_LowData     // 下位8bit
    }
}
