/*
 * Exposes one fixed 16-entry table of signed 16-bit values, reachable through two static
 * properties and through a dictionary keyed by scale type.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode.NY6
{
    class Scale
    {
        #region Property

        #endregion Property

        #region Constructor

        #endregion Constructor

        #region Enum

        #endregion Enum

        #region Public Method

        #endregion Public Method

        #region Private Method

        #endregion Private Method


        /// <summary>
        /// Both properties return this same array instance, so a write through either one changes
        /// what every lookup sees.
        /// </summary>
        private static readonly Int16[] Bit5ScaleTable = { 0x0000, 0x0000, -60, 0x0000, -115, 52, -98, 55, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000 };

        public static Int16[] Bit5Table
        {
            get
            {
                return Bit5ScaleTable;
            }
        }

        public static Int16[] Bit4Table
        {
            get
            {
                return Bit5ScaleTable;
            }
        }

        /// <summary>
        /// Both entries refer to the same array, so a lookup returns identical values whichever
        /// ScaleType is used.
        /// </summary>
        internal static readonly Dictionary<ScaleType, Int16[]> ScaleTable = new Dictionary<ScaleType, short[]>
        {
            { ScaleType.Bit4, Bit5Table},
            { ScaleType.Bit5, Bit4Table},
        };
    }
}
