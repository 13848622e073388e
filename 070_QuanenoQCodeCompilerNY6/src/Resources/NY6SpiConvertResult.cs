/*
 * Carries the outputs of an SPI conversion: the output, raw output and qmd file names, the flash
 * and ROM sizes, and flags describing what the image contains. OutputExists checks only
 * OutputFileName and returns false when it is null or empty.
 */
using System;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;
using System.IO;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
    class NY6SpiConvertResult : AbstractNY6ResourceConvertResult
    {
        public String OutputFileName;
        public String RawOutputFileName;
        public String QmdFileName;
        public long SpiFlashSize;
        public int RomSizeInByte;

        public NY6SpiConvertResult(ResourceSlot slot) : base(slot) { }

        public bool ContainsAction { get; set; }
        public bool ContainsVoice { get; set; }
        public bool ContainsMelody { get; set; }

        public int ActionTimebase
        {
            get;
            set;
        }

        public bool ActionSentenceContainsMultipleStep { get; set; }

        public override bool OutputExists() {
            if (String.IsNullOrEmpty(OutputFileName)) return false;
            return File.Exists(OutputFileName);
        }
    }
}
