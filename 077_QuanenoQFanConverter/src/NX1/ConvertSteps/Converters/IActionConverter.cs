/*
 * BinFileWriterArg groups the data and settings for writing a bin file. IActionConverter pairs a
 * Supports test with a Convert method that turns one step into bytes, given its sentence,
 * position, step count and loop flag.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters {
    struct BinFileWriterArg {
        public String OutputFilename;
        public Int32 RomSize;
        public Byte[] RomData;
        public Byte[] SpiFlashData;
        public String HostToolName;
        public MaskRomId IcBody;
        public String ClientName;
        public VddVoltage Vdd;
        public LvrVoltage LVR;
        public Int32 Clock;
        public  Boolean EngineeringMode;
        public String CbFileName;
    }

    interface IActionConverter {
        bool Supports(Action action);

        byte[] Convert(Action action, int sentenceIndex, int stepCount, int stepIndex, Boolean loop, IServiceProvider provider);
    }
}
