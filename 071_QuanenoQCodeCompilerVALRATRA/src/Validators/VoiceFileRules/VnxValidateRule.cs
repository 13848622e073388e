/*
 * Validates VNX voice files. After the shared checks it opens the file to confirm it is a bit
 * stream. It then rejects a factor, interpolation, splitting and marks.
 */
using System;
using Quaneno.QCode.Compiler.Service;
using System.IO;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.VoiceFileRules
{
    class VnxValidateRule : CommonValidateRule
    {
        protected override bool accepts(IQCodeVoiceFile voice)
        {
            return voice.FileType == QCodeVoiceFileType.VNX;
        }

        protected override void validateFile(IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target)
        {
            base.validateFile(ec, provider, target);

            var userSvc = provider.GetService<IFindUserFileService>();
            var file = userSvc.FindUserFile(target.FileName.Text);
            // The type starts at an invalid value so that a missing file also fails the bit-stream
            // test. Such a file gets this error in addition to the not-found error from the shared
            // checks.
            FileType type = (FileType)(-1);
            if (File.Exists(file))
            {
                type = AudioManager.Read(file).AudioSource.FileType;
            }
            if (type != FileType.BitStream)
            {
                ec.Add(target.Location, QCodeErrorId.RCC_VOICE_FILE_TYPE_NOT_VNX, Path.GetFileName(target.FileName.Text));
            }
            // Any factor is an error here, while the other rules only check a factor against the
            // supported set.
            if (target.Factor != null)
            {
                ec.Add(target.Location, QCodeErrorId.RCC_VOICE_FACTOR_NOT_SUPPORTED, target.Label, target.FactorValue.QcText());
            }
            if (target.Interpolation != null)
            {
                ec.Add(target.Location, QCodeErrorId.RCC_VOICE_INTERPOLATION_NOT_SUPPORTS);
            }

            if (target.EnableSplit)//不支持Split
            {
                ec.Add(target.Location, QCodeErrorId.RCC_VOICE_SPLIT_NOT_SUPPORTED);
            }
            if (target.EnableMarks != null)
            {
                ec.Add(target.EnableMarks.Location, QCodeErrorId.RCC_VOICE_PARAM_NOT_SUPPORTS, "Mark");
            }
        }
    }
}
