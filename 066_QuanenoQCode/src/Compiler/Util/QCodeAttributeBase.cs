/*
 * Base for attributes that can be limited to one chip family, series or mask ROM id. Each
 * constructor sets at most one of these, and the others keep sentinel values meaning unset.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Util
{
    internal abstract class QCodeAttributeBase : Attribute
    {
        /// <summary>
        /// The sentinels ChipSeries.None, family 255 and id -1 stand for no restriction.
        /// </summary>
        private readonly ChipSeries targetSeries = ChipSeries.None;
        private readonly ChipFamily targetFamily = (ChipFamily)255;
        private readonly MaskRomId targetId = (MaskRomId)(-1);
        
        protected QCodeAttributeBase()
        { }

        protected QCodeAttributeBase(ChipFamily family)
        {
            this.targetFamily = family;
        }

        protected QCodeAttributeBase(ChipSeries series)
        {
            this.targetSeries = series;
        }

        protected QCodeAttributeBase(MaskRomId id)
        {
            this.targetId = id;
        }

        public bool IsMatch(IMaskRom body)
        {
            // With no target set, the attribute applies to every chip; otherwise it matches when
            // the set target equals the chip's own value.
            if(targetFamily == (ChipFamily)255 && targetSeries == ChipSeries.None && targetId == (MaskRomId)(-1)) { return true; }
            if (targetFamily != (ChipFamily)255 && targetFamily == body.Family) { return true; }
            if (targetSeries != ChipSeries.None && targetSeries == body.Series) { return true; }
            if (targetId != (MaskRomId)(-1) && targetId == body.Id) { return true; }
            return false;
        }
    }
}
