/*
 * Reads IxbeZo virtual bin files by reusing the IxbeZo reader and sending each parsed RIFF chunk
 * (QSpeech, config block, NYASM info) into the IxbeZoVirtualViewBinFile that GetBinFile creates.
 * After the base special-option pass, the QSpeech PWM option is brought in line with the main PWM
 * option.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Virtual IxbeZo variant that reuses NY4 QSpeech and NASM chunk parsers with its own view
    /// type.
    /// </summary>
    class IxbeZoVirtualBinFileReader : IxbeZoBinFileReader
    {
        internal IxbeZoVirtualBinFileReader(String fileName)
            : base(fileName)
        {
        }
        internal IxbeZoVirtualBinFileReader(Stream stream, Boolean releaseStream)
            : base(stream, releaseStream)
        {
        }
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // A chunk that is not the end chunk goes through the base ReadChunk before the QSpeech
            // info is built from it. An end chunk goes straight to the parser.
            if (!infoChunk.EndChunk)
            {
                base.ReadChunk(infoChunk);
            }
            // The null-conditional call skips the conversion when GetObject yields no virtual
            // view.
            GetObject<IxbeZoVirtualViewBinFile>(BinFile)?.Convert(
                    new QuanenoRiffNY4QSpeechInfo(BinaryReader, infoChunk, BinFileInfo.ChipSeries));
        }
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            GetObject<IxbeZoVirtualViewBinFile>(BinFile)?.Convert(
                new QuanenoRiffIxbeZoVirtualConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            GetObject<IxbeZoVirtualViewBinFile>(BinFile)?.Convert(
                new QuanenoRiffNY4BinFileInfo(BinaryReader, infoChunk));
        }
        protected override IBinFile GetBinFile { get { return new IxbeZoVirtualViewBinFile(this); } }
        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            Option<PWMTypes> tmp;
            Option<PWMTypes> lis;
            // When both PWM options exist and differ, QSpeech_PWM is added again with the main PWM
            // value and its own Digital flag. For example, QSpeech PWM A with main PWM B gives
            // QSpeech PWM B.
            if (BinFile.TryGetOption<PWMTypes>(OptionItem.QSpeech_PWM, out tmp)
               && BinFile.TryGetOption<PWMTypes>(OptionItem.PWM, out lis) && tmp.Value != lis.Value)
            {
                GetObject<IxbeZoVirtualViewBinFile>(BinFile).Option.Add(OptionItem.QSpeech_PWM, new Option<PWMTypes>(lis.Value, tmp.Digital));
            }
        }
    }
}
