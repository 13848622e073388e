/*
 * Estimates total ROM words: code parts are rounded up to 256-word boundaries, then picture data
 * is added without rounding.
 */
using System;
using Quaneno.Core;
using Quaneno.QFan.Converter.RomSize;

namespace Quaneno.QFan.Converter
{
    public class RomSizeCalculator
    {
        public RomSizeCalculator()
        {
        }
        const int DEFAULOCATION = 192;
        IRomsize iromsize;
        ActionModeCollection modes = new ActionModeCollection();
        public int CalcRomSizeInWord(QFanModel model)
        {
            // Returns 0 when no size model has been set.
            if (this.iromsize == null)
            {
                return 0;
            }
            iromsize.Resolution = model.Resolution;

            ActionModeCollection modes = ActionModeFactory.GetMode(model.ActionTable);
            int mClassSize = iromsize.GetMainFunctionSize();
            int mModeSize = iromsize.GetModeSize(modes);
            int mActionSize = iromsize.GetActionSize(model.ActionTable);
            int mPictureSize = iromsize.GetPictureSize(model.Pictures.Count);
            // Example: main 200 + modes 50 + 1 = 251, rounded to 256; adding actions 80 gives 336,
            // rounded to 512; adding pictures 1536 gives 2048.
            int size = ShiftSize(mClassSize + mModeSize + 1);
            size = ShiftSize(size + mActionSize);
            size += mPictureSize;

            return size;
        }
        /// <summary>
        /// Rounds up to a multiple of 0x100: 256 stays 256, 257 becomes 512, 0 stays 0.
        /// </summary>
        private int ShiftSize(int Size)
        {
            return (((int)Math.Ceiling(Size / (float)0x100)) * 0x100);
        }
    }
}
