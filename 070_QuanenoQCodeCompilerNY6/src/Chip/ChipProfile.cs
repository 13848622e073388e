/*
 * Picks a chip-series profile and offers a shared check for whether any voltage-detection path is
 * present in a program. GetProfile maps each known ChipGroup to its own profile subclass, and the
 * derived profiles build option code through GenerateOption. RegisterPageContext is a small record
 * of a register page number, start address and capacity, set once in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Chip.Profiles;

namespace Quaneno.QCode.Compiler.NY6.Chip
{
    /// <summary>
    /// 芯片群档案类
    /// </summary>
    internal abstract class ChipProfile
    {
        #region Input & Conversion
        /// <summary>
        /// 选项代码生成
        /// </summary>
        internal abstract ConfigBlockConvertResult GenerateOption(QCodeProgram prog);

        /// <summary>
        /// Creates a new profile object on each call; any series outside the three listed falls
        /// back to EmptyProfile, so the result is never null.
        /// </summary>
        public static ChipProfile GetProfile(ChipGroup series)
        {
            switch (series)
            {
                case ChipGroup.NY6AX:
                    return new NY6AChipProfile();
                case ChipGroup.NY6BX:
                    return new NY6BChipProfile();
                case ChipGroup.NY6CX:
                    return new NY6CChipProfile();
                default:
                    return new EmptyProfile();
            }
        }

        /// <summary>
        /// True when at least one path has a voltage-detection type, Lvr included; an empty path
        /// sequence gives false.
        /// </summary>
        protected bool IsLvdEnable(IEnumerable<QCodePath> paths)
        {
            var types = new[] { 
                PathType.RTN, PathType.VTT, PathType.NOP, PathType.GT, PathType.LT, 
                PathType.VDD_RISE, PathType.VDD_FALL, PathType.GND_RISE, PathType.GND_FALL, PathType.GND_END, 
                PathType.EXT_RISE, PathType.EXT_FALL, PathType.THR_RISE, PathType.THR_FALL, PathType.Aging,
                PathType.Lvr};
            return paths.Any(path => types.Contains(path.Type));
        }

        #endregion
    }

    /// <summary>
    /// All three values come only from the constructor, because the setters are private.
    /// </summary>
    internal class RegisterPageContext
    {
        public RegisterPageContext(int page, int startAddr, int capacity)
        {
            Page = page;
            StartAddress = startAddr;
            Capacity = capacity;
        }

        public int Page { get; private set; }

        public int StartAddress { get; private set; }

        public int Capacity { get; private set; }
    }
}
