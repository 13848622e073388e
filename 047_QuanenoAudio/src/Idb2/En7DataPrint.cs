/*
 * Writes one EN7 envelope table as text code words into a newly created file opened for exclusive
 * write, through ConvertTextWriter. ExportEn7 prints a section-count word, then a word with the
 * sustain flag and initial level, then two words per segment, each followed by a comment. Every
 * code word printed adds two bytes to En7RomSize. Dispose closes the writer, so the file is
 * complete only after disposal.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Idb2
{
    internal class En7DataPrint : IDisposable
    {
        private readonly IPrintData _en7Writer;

        public En7DataPrint(string outputFileName)
        {
            var fsWriter = new System.IO.StreamWriter(new System.IO.FileStream(outputFileName,
                                        System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None));
            _en7Writer = new ConvertTextWriter(fsWriter);
        }

        public int En7RomSize { get; private set; }

        public void ExportEn7(int sustain, int adCount, int sustainCount, int initialValue, List<EnvelopeData> envData)
        {
            PrintSectionNumber(adCount, sustainCount);
            PrintInitialValue(sustain, sustainCount, initialValue);
            PrintADSRSection(envData);
        }

        private void PrintSectionNumber(int adCount, int sustainCount)
        {
            // Bits 0–7 hold the AD count and bits 8–11 the low four bits of the sustain count, so
            // 3 AD and 2 sustain sections give 0x0203.
            var highword = (ushort)(((sustainCount & 0x0F) << 8) & 0x0F00 | (adCount & 0xFF));
            PrintCode(highword);
            PrintComment("AD Section Number:" + adCount + " Sustain Section Number:" + sustainCount);
        }

        private void PrintInitialValue(int sustain, int sustainCount, int initialValue)
        {
            // Bit 11 is the sustain flag, bits 8–10 carry bits 4–6 of the sustain count, and bits
            // 0–7 hold the initial level. A sustain count of 0x25 puts 5 in the previous word and
            // 2 here.
            var highword = (ushort)((sustain << 11) & 0x0800 | ((sustainCount & 0x70) >> 4) << 8 & 0x0700 | (initialValue & 0xFF));
            PrintCode(highword);
            PrintComment("Sustain :" + sustain + " Initial Value:" + initialValue);
        }

        private void PrintADSRSection(IEnumerable<EnvelopeData> envData)
        {
            ushort[] highword = new ushort[2];

            foreach (var d in envData)
            {
                // The first word holds the low 12 bits of the fixed-point slope. The second holds
                // the target in bits 4–11 and slope bits 12–15 in bits 0–3, so a slope of -256
                // with target 0 gives 0x0F00 and 0x000F.
                highword[0] = (ushort)(d.Slope & 0x0FFF);
                highword[1] = (ushort)((d.TargetValue << 4) & 0x0FF0 | ((d.Slope & 0xF000) >> 12));
                PrintCode(highword);
                PrintComment("Target Value: " + d.TargetValue);
            }
        }

        public void Dispose()
        {
            if (_en7Writer != null)
                _en7Writer.Dispose();
        }

        public virtual void PrintSeparator()
        {
            _en7Writer.PrintSeparator();
        }


        public virtual void PrintComment(string comments)
        {
            _en7Writer.PrintComment(comments, false);
        }

        public virtual void PrintCode(params ushort[] codes)
        {
            _en7Writer.PrintCode(codes);

            // Two bytes are counted per word, whatever its value.
            foreach (var code in codes)
                En7RomSize += 2;
        }
    }
}
