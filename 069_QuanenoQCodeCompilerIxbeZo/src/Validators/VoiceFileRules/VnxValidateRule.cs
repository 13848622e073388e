/*
 * Validates voices declared as VNX. After the common checks, it reads the resolved file to confirm
 * that its content really is VNX. It then reports any encoding factor, split or mark setting,
 * since none of these is taken for this file type.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.VoiceFileRules
{
    using System.IO;
    using Quaneno.Core;
    using Quaneno.Audio;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.Util;

    internal class VnxValidateRule : CommonValidateRule
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.VNX;
        }

        protected override void validateFile(IErrorCollect ec, System.IServiceProvider provider, IQCodeVoiceFile target)
        {
            base.validateFile(ec, provider, target);
            var findService = provider.GetService<IFindUserFileService>();
            var fileFullName = findService.FindUserFile(target.FileName.Text);

            var type = (FileType)(-1);
            if (System.IO.File.Exists(fileFullName)) {
                // The type comes from reading the file's audio source, not from its name, so a
                // renamed file of another format is reported.
                type = AudioManager.Read(fileFullName, new AudioReadConfigure()).AudioSource.FileType;
            }
            if(type != FileType.VNX)
            {
                // Only the file's name, without its directory, appears in the message.
                ec.Add(target.Location, QCodeErrorId.NOT_VOICE_FILE, Path.GetFileName(target.FileName.Text));
            }
            if(target.Factor != null)
            {
                // Any factor is rejected here, whatever its value; the message shows it in slash
                // form, such as /3 for Three.
                ec.Add(target.Location, QCodeErrorId.INVALID_FACTOR, target.Label, convertEncodingFactor(target.FactorValue));
            }
            if(target.EnableSplit)
            {
                ec.Add(target.Location, QCodeErrorId.SPLIT_VOICE_NOT_SUPPORTED);
            }
            if(target.EnableMarks != null)
            {
                ec.Add(target.EnableMarks.Location, QCodeErrorId.NOT_SUPPORT_OPTION, "Mark");
            }
        }

        /// <summary>
        /// Maps a factor to its slash text: PCM to /pcm, and One through Twelve to /1 through /12;
        /// any other value yields an empty string.
        /// </summary>
        private string convertEncodingFactor(VoiceEncodingFactor factor)
        {
            switch(factor)
            {
                case VoiceEncodingFactor.PCM: return "/pcm";
                case VoiceEncodingFactor.One: return "/1";
                case VoiceEncodingFactor.Two: return "/2";
                case VoiceEncodingFactor.Three: return "/3";
                case VoiceEncodingFactor.Four: return "/4";
                case VoiceEncodingFactor.Five: return "/5";
                case VoiceEncodingFactor.Six: return "/6";
                case VoiceEncodingFactor.Seven: return "/7";
                case VoiceEncodingFactor.Eight: return "/8";
                case VoiceEncodingFactor.Nine: return "/9";
                case VoiceEncodingFactor.Ten: return "/10";
                case VoiceEncodingFactor.Eleven: return "/11";
                case VoiceEncodingFactor.Twelve: return "/12";
            }
            return "";
        }
    }
}
