/*
 * One step of an SPI sentence: which sentence it belongs to, the section type and index it plays,
 * its play time, and whether it ends the sentence. These values are readable as options through
 * the same OptionList lookup that the SPI sections use, and GetOption throws where TryGetOption
 * would fail.
 */
using Quaneno.Core;
using System;

namespace Quaneno.Bin.Core
{
    public class SpiStep : IOption, IStep
    {
        public int Sentence { get; set; }
        public byte SectionType { get; set; }
        public int SectionIndex { get; set; }
        public long PlayTime { get; set; }
        public bool IsEnd { get; set; }

        public Option<T> GetOption<T>(OptionItem optionItem)
        {
            if (this.TryGetOption(optionItem, out Option<T> tempResult))
            {
                return tempResult;
            }
            else
            {
                throw new Exception("Option Item 不存在。");
            }
        }

        /// <summary>
        /// Rebuilt on every call, so the values are current. IsEnd passes 1 or 0 as its numeric
        /// argument, and a missing item or a wrong T returns false.
        /// </summary>
        public bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var option = new OptionList()
            {
                { OptionItem.Sentence, this.Sentence, this.Sentence},
                { OptionItem.SectionType, this.SectionType, this.SectionType },
                { OptionItem.SectionIndex, this.SectionIndex, this.SectionIndex  },
                { OptionItem.IsEnd, this.IsEnd, this.IsEnd ? 1 : 0  },
                { OptionItem.PlayTime, this.PlayTime, this.PlayTime },
            };
            if (!option.ContainsKey(optionItem))
            {
                return false;
            }
            else
            {
                result = option[optionItem] as Option<T>;
                return result != null;
            }
        }
    }
}
