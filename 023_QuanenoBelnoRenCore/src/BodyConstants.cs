/*
 * Holds fixed, read-only facts about one chip body: its MaskRomId, family, group, display and
 * selection flags, and ROM sizes copied from the matching MaskRomManager entry. Every value is set
 * once in the constructor and cannot change afterwards.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Body常量
    /// </summary>
    public class BodyConstants
    {
        #region Constructor

        internal BodyConstants(MaskRomId maskRomId, int group, FamilyType familyType, bool display = true,
            bool enable = true, bool hide = false)
        {
            MaskRomId = maskRomId;
            FamilyType = familyType;

            // MaskRomId must be assigned before this line because the lookup reads the property,
            // not the parameter. When the returned body is not an NY8MaskRom, both sizes stay 0,
            // so IsLongAddress is false.
            if (MaskRomManager.GetBody(MaskRomId) is NY8MaskRom romBody)
            {
                // Both sizes are narrowed to ushort. IsLongAddress is true only above 2048 words:
                // a body of 4096 words is long-address, and one of exactly 2048 words is not.
                ProgramRomSizeInWord = (ushort) romBody.ProgramRomSizeInWord;
                RomSizeInWord = (ushort) romBody.RomSizeInWord;
            }

            Display = display;
            Enable = enable;
            Group = group;
            Hide = hide;
        }

        #endregion

        #region Property

        /// <summary>
        /// IC型号
        /// </summary>
        public MaskRomId MaskRomId { get; }

        /// <summary>
        /// ProgramRom字数
        /// </summary>
        public ushort ProgramRomSizeInWord { get; }

        /// <summary>
        /// Rom字数
        /// </summary>
        public ushort RomSizeInWord { get; }

        /// <summary>
        /// 是否显示在IC型号选择界面 展示
        /// </summary>
        public bool Display { get; }

        /// <summary>
        /// 是否可以被选择
        /// </summary>
        public bool Enable { get; }

        /// <summary>
        /// 分组
        /// </summary>
        public int Group { get; }

        /// <summary>
        /// 家族类型
        /// </summary>
        public FamilyType FamilyType { get; }

        /// <summary>
        /// 长地址模式
        /// </summary>
        public bool IsLongAddress => ProgramRomSizeInWord > 2048;

        /// <summary>
        /// 隐藏此产品
        /// </summary>
        public bool Hide { get; }

        #endregion
    }
}
