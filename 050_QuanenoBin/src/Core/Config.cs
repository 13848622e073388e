/*
 * Holds the cloneable settings for rolling code insertion and for a write-count limit.
 * ConfigRollingCode owns a CustomRollingCode and a RollingCodeInsertValue, and its Clone copies
 * both, so a cloned configuration can be edited without touching the source. ConfigWritingTimes
 * clamps its count into a fixed range.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Quaneno.Util;
using System;

namespace Quaneno.Bin.Core
{
    public class ConfigRollingCode : ICloneable
    {
        public ConfigRollingCode() { }

        public bool Enable { get; set; }
        public RollingCodeMode RollingCodeMode { get; set; }

        public bool SkipRollingCodeVerify { get; set; }

        public bool RepeatRollingCode { get; set; } = true;

        /// <summary>
        /// Defaults to the MOVIA_RETIA instruction with an empty address list. Because the setter
        /// is private, only Clone replaces the instance.
        /// </summary>
        public CustomRollingCode CustomRollingCodeSetting { get; private set; } = new CustomRollingCode(InstructionType.MOVIA_RETIA, new List<int>());

        /// <summary>
        /// Defaults to start 0, end 0, current 0 and step 1, so Start reads 0 and Increase reads 1
        /// until these values are changed on this object.
        /// </summary>
        public RollingCodeInsertValue InsertValue { get; private set; } = new RollingCodeInsertValue(0, 0, 0, 1);

        /// <summary>
        /// First rolling code value written.
        /// </summary>
        public int Start => (int)InsertValue.StartValue;

        /// <summary>
        /// Step added to the rolling code after each write.
        /// </summary>
        public int Increase => (int)InsertValue.StepValue;

        public object Clone()
        {
            // MemberwiseClone alone would share the two reference-typed settings with the source,
            // so the next two lines give the copy its own instances.
            var buffer = (ConfigRollingCode)MemberwiseClone();

            buffer.CustomRollingCodeSetting = (CustomRollingCode)CustomRollingCodeSetting.Clone();
            buffer.InsertValue = (RollingCodeInsertValue)InsertValue.Clone();

            return buffer;
        }
    }

    public class CustomRollingCode : ICloneable
    {
        public CustomRollingCode(InstructionType instruction, List<int> addressData)
        {
            this.InstructionType = instruction;
            this.AddressData = addressData;
        }
        public InstructionType InstructionType { get; set; }

        public List<int> AddressData { get; set; }

        /// <summary>
        /// The copy gets its own AddressData list, so adding to a clone's list leaves the source
        /// unchanged.
        /// </summary>
        public object Clone() { var copy = (CustomRollingCode)MemberwiseClone(); copy.AddressData = AddressData == null ? null : new List<int>(AddressData); return copy; }
    }

    public class RollingCodeInsertValue : ICloneable
    {
        public RollingCodeInsertValue(ulong start, ulong end, ulong current, ulong step)
        {
            StartValue = start;
            EndValue = end;
            CurrentValue = current;
            StepValue = step;
        }
        public ulong StartValue { get;set; }
        public ulong EndValue { get;set; }
        public ulong CurrentValue { get;set; }
        public ulong StepValue { get;set; }

        /// <summary>
        /// All four values are ulong, so the shallow copy is already independent of the source.
        /// </summary>
        public object Clone() { return MemberwiseClone(); }
    }

    public class ConfigWritingTimes : ICloneable
    {
        private const int MinWritingTimes = 0;
        private readonly int MaxWritingTimes = 0xFFFFFF;

        private int _writingTimes;

        public int WritingTimes
        {
            get => _writingTimes;
            set
            {
                // Out-of-range values are clamped rather than rejected: -5 stores 0, 0x1000000
                // stores 0xFFFFFF and 100 is stored as is.
                if (value < 0)
                {
                    _writingTimes = 0;
                    return;
                }

                if (value > MaxWritingTimes)
                {
                    _writingTimes = MaxWritingTimes;
                    return;
                }

                _writingTimes = value;
            }
        }

        /// <summary>
        /// The count starts at 0 through the clamping setter, and only this assembly can create an
        /// instance.
        /// </summary>
        internal ConfigWritingTimes()
        {
            this.WritingTimes = MinWritingTimes;
        }

        /// <summary>
        /// コピーを行います.
        /// </summary>
        /// <returns>このインスタンスのコピー.</returns>
        public object Clone()
        {
            // Both fields are ints, so the shallow copy is a full copy.
            return this.MemberwiseClone();
        }
    }
}
