/*
 * Builds, for each chip family, the lists of values offered for selectable section options.
 * OptionListTree registers one tree for each of nine families. Each family tree sets its own
 * entries by ItemType in its constructor.
 */
using System.Collections.Generic;

using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Collection
{
    #region OptionListTree
    /// <summary>
    /// Keys are chip families; indexer assignment replaces any earlier entry, so each family has at
    /// most one tree.
    /// </summary>
    internal class OptionListTree : Dictionary<ChipFamily, OptionTree>
    {
        /// <summary>
        /// A new set of trees is created per instance, and each family maps to its own tree object.
        /// </summary>
        public OptionListTree()
        {
            this[ChipFamily.NY2] = new OptionTree_NY2();
            this[ChipFamily.NY3] = new OptionTree_NY3();
            this[ChipFamily.NY4] = new OptionTree_NY4();
            this[ChipFamily.NY5] = new OptionTree_NY5();
            this[ChipFamily.IxbeZo] = new OptionTree_IxbeZo();
            this[ChipFamily.NY6] = new OptionTree_NY6();
            this[ChipFamily.VALRATRA] = new OptionTree_VALRATRA();
            this[ChipFamily.TELTENIX] = new OptionTree_TELTENIX();
            this[ChipFamily.NX1] = new OptionTree_NX1();
        }
    }
    #endregion

    #region OptionTree_NY2
    internal class OptionTree_NY2 : OptionTree
    {
        #region OptionTree_NY2
        public OptionTree_NY2()
        {
            // Factor choices run from F12 down to F1, twelve entries, in this order.
            this[ItemType.Factor] = new object[] { 
                VoiceEncodingFactor.F12,
                VoiceEncodingFactor.F11,
                VoiceEncodingFactor.F10,
                VoiceEncodingFactor.F9,
                VoiceEncodingFactor.F8,
                VoiceEncodingFactor.F7,
                VoiceEncodingFactor.F6,
                VoiceEncodingFactor.F5,
                VoiceEncodingFactor.F4,
                VoiceEncodingFactor.F3,
                VoiceEncodingFactor.F2,
                VoiceEncodingFactor.F1,
            };
        }
        #endregion
    }
    #endregion

    #region OptionTree_NY3
    internal class OptionTree_NY3 : OptionTree
    {
        #region OptionTree_NY3
        public OptionTree_NY3()
        {
            // NY3 offers one more factor than NY2, running from F13 down to F1.
            this[ItemType.Factor] = new object[] { 
                VoiceEncodingFactor.F13,
                VoiceEncodingFactor.F12,
                VoiceEncodingFactor.F11,
                VoiceEncodingFactor.F10,
                VoiceEncodingFactor.F9,
                VoiceEncodingFactor.F8,
                VoiceEncodingFactor.F7,
                VoiceEncodingFactor.F6,
                VoiceEncodingFactor.F5,
                VoiceEncodingFactor.F4,
                VoiceEncodingFactor.F3,
                VoiceEncodingFactor.F2,
                VoiceEncodingFactor.F1,
            };
        }
        #endregion
    }
    #endregion

    #region OptionTree_NY4
    internal class OptionTree_NY4 : OptionTree
    {
        #region OptionTree_NY4
        /// <summary>
        /// Sets no entries, so the NY4 tree starts empty.
        /// </summary>
        public OptionTree_NY4()
        {
        }
        #endregion
    }
    #endregion

    #region OptionTree_NY5
    internal class OptionTree_NY5 : OptionTree
    {
        #region OptionTree_NY5
        public OptionTree_NY5()
        {
            // Five QIO signal modes from ChMode0 to ChMode32. IxbeZo sets the same list in the
            // same order, but as a separate array.
            this[ItemType.QioSignal] = new object[] { 
                ChModeTypes.ChMode0,
                ChModeTypes.ChMode8,
                ChModeTypes.ChMode16,
                ChModeTypes.ChMode24,
                ChModeTypes.ChMode32
            };
        }
        #endregion
    }
    #endregion

    #region OptionTree_IxbeZo
    internal class OptionTree_IxbeZo : OptionTree
    {
        #region OptionTree_IxbeZo
        public OptionTree_IxbeZo()
        {
            this[ItemType.QioSignal] = new object[] { 
                ChModeTypes.ChMode0,
                ChModeTypes.ChMode8,
                ChModeTypes.ChMode16,
                ChModeTypes.ChMode24,
                ChModeTypes.ChMode32
            };
        }
        #endregion
    }
    #endregion
}
