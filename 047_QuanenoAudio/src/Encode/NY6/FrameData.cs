/*
 * Plain container for one frame: a filter value, a shift scale and a growable list of 16-bit
 * sample values, with no logic of its own.
 */
using System;
using System.Collections.Generic;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.NY6
{
    internal class FrameData
    {
        #region Property

        public int Filter { get; set; }

        public int ShiftScale { get; set; }

        public List<short> DataList = new List<short>();

        #endregion Property

        #region Constructor

        #endregion Constructor

        #region Enum

        #endregion Enum

        #region Public Method

        #endregion Public Method
    }
}
