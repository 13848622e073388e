/*
 * Validates a candidate tone file path Value unless the project's tone file is virtual. An
 * existing file must pass EncodeFactory.IsSupportToneFile for the project's chip. A non-empty path
 * that does not exist and is not the Browse entry is rejected with E0002. An empty value or the
 * Browse entry passes unchecked.
 */
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;
using System.IO;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 音源ファイル変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_BeforeToneFileChanged : AbstractRule<String>
    {
        public NX1Rule_BeforeToneFileChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            try
            {
                //仮想リソースの場合、処理を行わない。
                if (Project.ToneFile.IsVirtualPath)
                {
                    return;
                }
                if (File.Exists(Value))
                {
                    EncodeFactory.IsSupportToneFile(Value, Project.Info.Chip.Value, false);
                }
                else if (!string.IsNullOrEmpty(Value) && Value != Project.ToneFile.Browse)
                {
                    // Only the file name goes into the message: for example, a path ending in
                    // \tones\a.bin reports "a.bin".
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(Value)));
                }
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }
    }
}
