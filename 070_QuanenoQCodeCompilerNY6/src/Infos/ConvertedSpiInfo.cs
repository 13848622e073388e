/*
 * Collects the outcome of an SPI conversion as settable flags and sizes. Add appends user-defined
 * sections in call order, and UserDefinedSections hands them back as the live list.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Infos
{
    class ConvertedSpiInfo : IConvertedSpiInfo
    {
        public bool Success { get; set; }
        public string TargetFileName { get; set; }
        public ChipSeries ChipSeries { get; set; }
        public long MaxSpiFlashSize { get; set; }
        public bool ContainsVIO { get; set; }
        public bool ContainsVoice { get; set; }
        public bool ContainsMIDI { get; set; }

        public int ActionTimebase { get; set; }
        public bool ActionSentenceContainsMultipleSteps { get; set; }

        private List<UserDefinedSection> sections = new List<UserDefinedSection>();
        public IEnumerable<UserDefinedSection> UserDefinedSections
        {
            get { return sections; }
        }

        public bool NotSupportedFormat { get; set; }

        /// <summary>
        /// Nulls and duplicates are not filtered; each call adds one more entry.
        /// </summary>
        public void Add(UserDefinedSection section)
        {
            this.sections.Add(section);
        }
    }
}
