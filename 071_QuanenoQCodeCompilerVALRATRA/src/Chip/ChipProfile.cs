/*
 * Picks the option-block writer for a chip group, and records where one register page starts and
 * how large it is.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Chip
{
    using Quaneno.QCode.Compiler.VALRATRA.Chip.Profiles;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.Core;

    using ChipGroup = Quaneno.QCode.ChipGroup;

    internal abstract class ChipProfile
    {
        /// <summary>
        /// Builds the chip's option block from the program; the NY7A profile writes into the
        /// program's own option body before converting it.
        /// </summary>
        internal abstract ConfigBlockConvertResult GenerateOption(QCodeProgram prog);

        /// <summary>
        /// Returns a new profile on each call: NY7A, NY7B and NY7C each get their own class, and
        /// any other group gets EmptyProfile.
        /// </summary>
        public static ChipProfile GetProfile(ChipGroup series)
        {
            switch (series)
            {
                case ChipGroup.NY7A:
                    return new NY7AChipProfile();
                case ChipGroup.NY7B:
                    return new NY7BChipProfile();
                case ChipGroup.NY7C:
                    return new NY7CChipProfile();
                default:
                    return new EmptyProfile();
            }
        }
    }

    /// <summary>
    /// 指示芯片正文寄存器页的范围。
    /// </summary>
    class RegisterPageContext
    {
        /// <summary>
        /// These fields are set only in the constructor and read through getters, so a context
        /// cannot change after it is built.
        /// </summary>
        private int page;
        private int startAddress;
        private int capacity;

        /// <summary>
        /// 构造寄存器页的上下文，并指定页的起始地址和容量大小。
        /// </summary>
        public RegisterPageContext(int page, int startAddr, int capacity)
        {
            this.page = page;
            this.startAddress = startAddr;
            this.capacity = capacity;
        }

        public int Page
        {
            get { return this.page; }
        }

        public int StartAddress
        {
            get { return this.startAddress; }
        }

        public int Capacity
        {
            get { return this.capacity; }
        }
    }
}
