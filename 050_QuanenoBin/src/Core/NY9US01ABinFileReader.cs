/*
 * Reads NY9US01A bin files by extending NY9UP01ABinFileReader with QRemote data and a higher
 * Frequency. QRemoteSetting converts the QRemote chunk into the NY9US01AViewBinFile. After the
 * NY9UP01A defaults, SpecialOptionSetting adds SelectedCode, builds 16 IR protocol sections from
 * WordEvData and records the chunk's modified codes on those sections.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using System.IO;
using System;

namespace Quaneno.Bin.Core
{
    internal class NY9US01ABinFileReader : NY9UP01ABinFileReader
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno NY9US01A bin file format.");

        public NY9US01ABinFileReader(string fileName) : base(fileName) { }

        public NY9US01ABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        protected override void QRemoteSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            base.QRemoteSetting(reader, infoChunk);

            GetObject<NY9US01AViewBinFile>(BinFile)?.Convert
            (
                new QuanenoRiffQRemoteBinFileInfo(BinaryReader, infoChunk)
            );
        }

        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            // A view bin file of any other type ends option setting with this reader's
            // FormatException.
            if (!(GetObject<NY9US01AViewBinFile>(BinFile) is NY9US01AViewBinFile xNY9US01AViewBinFile))
            {
                throw ErrorMessageException;
            }

            BaseViewBinFile.Option.Add(OptionItem.SelectedCode, xNY9US01AViewBinFile.QRemoteBinFileInfo.SelectedCode);

            // Section i starts at word 12288 + 128 * i, so section 1 starts at 12416; only the low
            // byte of each word is kept.
            for (var i = 0; i < 16; i++)
            {
                var irProtocolSection = new IRProtocolSection(BinFile.Chip.ChipSeries);

                for (var j = 0; j < irProtocolSection.KeyDataCode.Length; j++)
                {
                    irProtocolSection.KeyDataCode[j] = (byte)(WordEvData[12288 + 128 * i + j] & 0x00ff);
                }

                for (var j = 0; j < irProtocolSection.CustomCode.Length; j++)
                {
                    // Custom code j joins two words starting at offset 66 + 2 * j. The first word
                    // gives the low byte and the next gives the high byte, so 0x34 followed by
                    // 0x12 yields 0x1234.
                    irProtocolSection.CustomCode[j] = (ushort)(WordEvData[12288 + 128 * i + 66 + j * 2] & 0x00ff);
                    irProtocolSection.CustomCode[j] |= (ushort)((WordEvData[12288 + 128 * i + 66 + j * 2 + 1] & 0x00ff) << 8);
                }

                xNY9US01AViewBinFile.IRProtocolSections.Add(irProtocolSection);
            }

            // Modifications are stored beside the read codes in ModifyCustomCode and
            // ModifyKeyDataCode rather than written into them. Entries keyed at or beyond
            // IRProtocolSections.Count are skipped.
            foreach (var customCodes in xNY9US01AViewBinFile.QRemoteBinFileInfo.ModifyCustomCode)
            {
                if (xNY9US01AViewBinFile.IRProtocolSections.Count > customCodes.Key)
                {
                    foreach (var item in customCodes.Value)
                    {
                        xNY9US01AViewBinFile.IRProtocolSections[customCodes.Key].ModifyCustomCode.Add(item.Key, item.Value);
                    }
                }
            }

            foreach (var keyDataCodes in xNY9US01AViewBinFile.QRemoteBinFileInfo.ModifyKeyDataCode)
            {
                if (xNY9US01AViewBinFile.IRProtocolSections.Count > keyDataCodes.Key)
                {
                    foreach (var item in keyDataCodes.Value)
                    {
                        xNY9US01AViewBinFile.IRProtocolSections[keyDataCodes.Key].ModifyKeyDataCode.Add(item.Key, item.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Overrides the inherited 7812.5 value.
        /// </summary>
        protected override double Frequency
        {
            get { return 455000; }
        }

        protected override IBinFile GetBinFile
        {
            get { return new NY9US01AViewBinFile(this); }
        }

        /// <summary>
        /// PinsOptionRegister is not overridden, so the NY9UP01A pin map applies.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_NY9US01A_OptionRegister();
    }
}
