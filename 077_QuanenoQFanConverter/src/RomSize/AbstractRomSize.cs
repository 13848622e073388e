/*
 * Base for per-chip ROM size estimates. Subclasses supply the size of each mode, the main function
 * size and the bytes per picture row, while this class sums actions and pictures. Resolution
 * defaults to 128.
 */
using System;

namespace Quaneno.QFan.Converter.RomSize
{
    public abstract class AbstractRomSize : IRomsize
    {
        protected const int DEFAULTKENELSIZE = 16; // action code size
        protected abstract int PICROWBYTES { get; }
        protected abstract int GetModeSize(ActionMode Mode);
        public abstract int GetMainFunctionSize();
        public int GetModeSize(ActionModeCollection Collection)
        {
            int size = 0;
            foreach (ActionMode one in Collection)
            {
                size += GetModeSize(one);
            }
            return size;
        }

        /// <summary>
        /// Each action counts 16; a CircleSteppingAction counts 16 once per stepping mask. Two
        /// plain actions plus one stepping action with 3 masks give 5 * 16 = 80.
        /// </summary>
        public int GetActionSize(ActionCollection actions)
        {
            int actionCount = 0;
            foreach (SubActionCollection sub in actions)
            {
                foreach (Action single in sub)
                {
                    // UF/RE 指令變寬
                    if (single is CircleSteppingAction)
                    {
                        actionCount += (single as CircleSteppingAction).SteppingMasks.Count;
                    }
                    else
                    {
                        actionCount += 1;
                    }
                }
                
            }
            return DEFAULTKENELSIZE * actionCount;
        }
        /// <summary>
        /// Example: 3 pictures at resolution 128 with 4 bytes per row give 1536.
        /// </summary>
        public int GetPictureSize(int PictureCount)
        {
            return PictureCount * resolution * PICROWBYTES;
        }
        protected int resolution = 128;

        /// <summary>
        /// 解析度
        /// </summary>
        public int Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }
    }
}
