/*
 * Describes one pin through an OptionList of its settings, starting with its pin type. The Option
 * setter keeps the pin type when a replacement list lacks one. SetRange records range settings for
 * the first or second sentence mode, and GetOption and TryGetOption read a setting back as a typed
 * Option.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using System;

    /// <summary>Pin 功能說明</summary>
    public class Pin : IOption
    {
        /// <summary>內部選項物件</summary>
        private OptionList _option;

        internal OptionList Option
        {
            get { return _option; }

            set
            {
                // A null list is ignored, leaving the current settings in place.
                if (value == null)
                {
                    return;
                }

                BaseOption oldPinType = null;

                // Carries over the old pin type only when the new list has none; a new list with
                // its own pin type keeps it.
                if (_option != null
                    && _option.ContainsKey(OptionItem.PinType)
                    && !value.ContainsKey(OptionItem.PinType))
                {
                    oldPinType = _option[OptionItem.PinType];
                }

                _option = value;

                // 複製 pin type
                if (oldPinType != null)
                {
                    // Adds to the list that was passed in, so the caller's list gains the entry
                    // too.
                    _option.Add(OptionItem.PinType, oldPinType);
                }
            }
        }

        /// <summary>Pin</summary>
        /// <param name="pinType">Pin 的型態</param>
        /// <param name="chipSeries">晶片系列</param>
        internal Pin(PinType pinType, ChipSeries chipSeries)
        {
            var tempOption = new OptionList();
            // The pin type text comes from the chip-series lookup, and its digital is 0.
            tempOption.Add(OptionItem.PinType, pinType, 0, chipSeries);
            this.Option = tempOption;
        }

        /// <summary>設定範圍</summary>
        /// <param name="range">範圍</param>
        /// <param name="type">Sentences 哪個模式</param>
        internal void SetRange(int range, SentencesModeType type)
        {
            switch (type)
            {
                case SentencesModeType.First:
                    // Range is stored as both value and digital; mode values other than these two
                    // add nothing.
                    this.Option.Add(OptionItem.Range, range, range);
                    break;

                case SentencesModeType.Second:
                    this.Option.Add(OptionItem.Range_2nd, range, range);
                    break;
            }
        }

        /// <summary>設定範圍</summary>
        /// <param name="range">範圍</param>
        /// <param name="stepTableType">Step Table 型態</param>
        /// <param name="type">Sentences 哪個模式</param>
        internal void SetRange(int range, StepTableType stepTableType, SentencesModeType type)
        {
            // Wraps the two values so the IRange overload records range and step table type
            // together.
            this.SetRange(new NYRange() { Range = range, StepTableType = stepTableType }, type);
        }

        /// <summary>設定範圍</summary>
        /// <param name="range">範圍</param>
        /// <param name="type">Sentences 哪個模式</param>
        internal void SetRange(IRange range, SentencesModeType type)
        {
            // Ranges of any other IRange type are ignored.
            NYRange nyRange = range as NYRange;
            if (nyRange == null)
            {
                return;
            }

            switch (type)
            {
                case SentencesModeType.First:
                    this.Option.Add(OptionItem.Range, nyRange.Range, nyRange.Range);
                    // Digital is 1 for OKY2 and 0 for every other step table type.
                    this.Option.Add(OptionItem.Range_StepTableType, nyRange.StepTableType, nyRange.StepTableType == StepTableType.OKY2 ? 1 : 0);
                    break;

                case SentencesModeType.Second:
                    this.Option.Add(OptionItem.Range_2nd, nyRange.Range, nyRange.Range);
                    this.Option.Add(OptionItem.Range_StepTableType_2nd, nyRange.StepTableType, nyRange.StepTableType == StepTableType.OKY2 ? 1 : 0);
                    break;
            }
        }

        /// <summary>取得設定值</summary>
        /// <typeparam name="T">型別</typeparam>
        /// <param name="optionItem">Option 項目</param>
        /// <returns>取得設定值</returns>
        public Option<T> GetOption<T>(OptionItem optionItem)
        {
            Option<T> result;
            if (TryGetOption(optionItem, out result)) { return result; }
            // Also thrown when the setting exists but holds a different Option type.
            throw new Exception("Option Item 不存在。");
        }

        /// <summary>取得設定值</summary>
        /// <typeparam name="T">選項設定的型別</typeparam>
        /// <param name="optionItem">選項設定</param>
        /// <param name="result">結果</param>
        /// <returns>是否有這個設定值</returns>
        public bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;

            if (!this.Option.ContainsKey(optionItem))
            {
                return false;
            }

            // The type must match exactly: a setting stored as Option<int> and requested as
            // Option<long> yields false.
            result = this.Option[optionItem] as Option<T>;

            return result != null;
        }
    }
}
