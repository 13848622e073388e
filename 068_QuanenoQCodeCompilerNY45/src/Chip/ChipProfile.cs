/*
 * Selects and defines the per-chip-group strategy that turns a program's options and pin
 * assignments into a configuration block. GetProfile maps a ChipGroup value to a profile instance,
 * and the caller then invokes GenerateOption on it to fill the chip's mask-option body and convert
 * it. RegisterPageContext is a small record of one RAM page: its index, start address and
 * capacity, all fixed at construction.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.Chip.Profiles;

namespace Quaneno.QCode.Compiler.NY45.Chip
{
    /// <summary>
    /// 不同系列芯片的配置信息摘要表
    /// </summary>
    abstract class ChipProfile
    {
        /// <summary>
        /// 生成芯片配置块
        /// </summary>
        /// <param name="prog"></param>
        /// <returns></returns>
        internal abstract ConfigBlockConvertResult GenerateOption(QCodeProgramOld prog);

        /// <summary>
        /// Returns a new instance on each call, so profiles share no state between calls. NY5AA and
        /// NY5EA share one profile, and any ChipGroup value not listed falls through to
        /// EmptyProfile, whose GenerateOption throws instead of producing a block.
        /// </summary>
        public static ChipProfile GetProfile(ChipGroup series)
        {
            switch(series)
            {
                case ChipGroup.NY5AA:
                case ChipGroup.NY5EA:
                    return new NY5AChipProfile();
                case ChipGroup.NY5BX:
                    return new NY5BChipProfile();
                case ChipGroup.NY5PJ:
                    return new NY5PJChipProfile();
                case ChipGroup.NY5PJ_2:
                    return new NY5PJ2ChipProfile();
                case ChipGroup.NY5PJ_3:
                    return new NY5PJ3ChipProfile();
                case ChipGroup.NY5CX:
                    return new NY5CChipProfile();
                case ChipGroup.NY5C640:
                    return new NY5C640ChipProfile();
                case ChipGroup.NY5PC:
                    return new NY5PC60ChipProfile();
                case ChipGroup.NY4AX:
                    return new NY4AChipProfile();
                case ChipGroup.NY4BX:
                    return new NY4BChipProfile();
            }
            return new EmptyProfile();
        }
    }

    /// <summary>
    /// Read-only after construction: each field is set once in the constructor and exposed only
    /// through a getter, so a page's index, start and size cannot change once created.
    /// </summary>
    class RegisterPageContext
    {
        private int page;

        /// <summary>
        /// RAM 组地址。从 0 起始。
        /// </summary>
        public int Page
        {
            get { return page; }
        }

        private int startAddress;

        public int StartAddress
        {
            get { return startAddress; }
        }

        private int capacity;

        /// <summary>
        /// 当前 RAM 分区的空间大小
        /// </summary>
        public int Capacity
        {
            get { return capacity; }
        }

        /// <summary>
        /// 生成一个 RAM 分区的实例
        /// </summary>
        /// <param name="page">RAM 组地址</param>
        /// <param name="startAddr">组起始地址</param>
        /// <param name="capacity">组容量</param>
        public RegisterPageContext(int page, int startAddr, int capacity)
        {
            this.page = page;
            this.startAddress = startAddr;
            this.capacity = capacity;
        }
    }
}
