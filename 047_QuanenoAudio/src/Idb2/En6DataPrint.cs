/*
 * Writes an envelope to a text file as rows of three codes, each followed by a comment line. The
 * header row holds the AD count, sustain count and initial value. Each segment row holds the
 * slope's low byte, its high byte and the target's low byte. En6RomSize adds 2 bytes for each code
 * written, so N segments give 6 + 6N.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Audio.Idb2
{
    internal class En6DataPrint : IDisposable
    {
        private readonly IPrintData _en6Writer;

        public En6DataPrint(string outputFileName)
        {
            // FileMode.Create overwrites an existing file, and FileShare.None locks it until
            // Dispose.
            var waveToTextWriter = new StreamWriter(new FileStream(outputFileName,FileMode.Create,FileAccess.Write,FileShare.None));  
            _en6Writer = new ConvertTextWriter(waveToTextWriter);
        }

        public int En6RomSize { get; private set; }

        public void ExportEn6(int initialValue, int adCount, int sustainCount, List<EnvelopeData> envData)
        {
            PrintInitialValueAndSectionNumber(initialValue, adCount,sustainCount);
            PrintADSRSection(envData);
        }

        private void PrintInitialValueAndSectionNumber(int initialValue, int adCount, int sustainCount)
        {
            var returnCode = new ushort[3];
            // Only the low byte is kept, so 300 is written as 44. The code order is AD, sustain,
            // initial value, which differs from the order in the comment text.
            returnCode[0] = (ushort)(adCount & 0xFF);
            returnCode[1] = (ushort)(sustainCount & 0xFF);
            returnCode[2] = (ushort)(initialValue & 0xFF);

            PrintCode(returnCode);
            PrintComment(string.Format("initial Value: {0} AD Section Number: {1} Sustain Section Number: {2}", initialValue, adCount, sustainCount));
        }
        
        private void PrintADSRSection(IEnumerable<EnvelopeData> envData)
        {
            var returnCode = new ushort[3];

            foreach (var envelopeData in envData)
            {
                // The slope is split little-endian; a slope of -3 gives 0xFD then 0xFF.
                returnCode[0] = (ushort)(envelopeData.Slope & 0xFF);
                returnCode[1] = (ushort)((envelopeData.Slope >> 8) & 0xFF);
                returnCode[2] = (ushort)(envelopeData.TargetValue & 0xFF);

                PrintCode(returnCode);
                PrintComment("Target Value: " + envelopeData.TargetValue);
            }
        }


        public void Dispose()
        {
            if (_en6Writer != null)
            {
                _en6Writer.Dispose();
            }
        }

        public virtual void PrintSeparator()
        {
            _en6Writer.PrintSeparator();
        }

        public virtual void PrintComment(string comments)
        {
            _en6Writer.PrintComment(comments, false);
        }

        /// <summary>
        /// Only codes add to En6RomSize; comments and separators add nothing.
        /// </summary>
        public virtual void PrintCode(params ushort[] codes)
        {
            _en6Writer.PrintCode(codes);
            foreach (var code in codes)
            {
                En6RomSize += 2;
            }
        }

    }
}
