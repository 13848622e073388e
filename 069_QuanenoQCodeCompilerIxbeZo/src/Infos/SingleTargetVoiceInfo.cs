/*
 * Plain record of a voice converted into one file: success flag, sample rate, ROM size, mark
 * number and file name.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Infos
{
    class SingleTargetVoiceInfo : IConvertedVoiceInfo
    {
        public bool Ok { get; set; }

        public int SampleRate { get; set; }

        public bool HasQio { get; set; }

        public int MaxMarkNumber { get; set; }

        public int RomSizeInByte { get; set; }

        public string ConvertedFileName { get; set; }
    }
}
