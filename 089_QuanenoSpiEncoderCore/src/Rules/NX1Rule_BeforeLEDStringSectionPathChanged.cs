/*
 * Validates a candidate file path for an LEDString section. Virtual sections and missing files
 * pass without checks. A path that IsDuplicatedFile reports as taken by another LEDString section
 * is rejected with E0000, naming the path and the clashing entry. The file is then passed to
 * EncodeFactory.IsSupportUserDefinedFile, and any failure is rethrown with its message.
 */
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;
using System.IO;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// LEDStrip文字列位置ファイルパス変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_BeforeLEDStringSectionPathChanged : AbstractUserDefined_SectionRule<string, LEDString_Section>
    {
        public NX1Rule_BeforeLEDStringSectionPathChanged(SpiEncoderProject project) : base(project)
        { }

        public override void Excuse()
        {
            try
            {
                //ファイルが存在しない場合、処理を行わない。
                //仮想リソースの場合、処理を行わない。
                if (Section.IsVirtualPath || !File.Exists(Value))
                {
                    return;
                }
                //同名前ファイルチェック
                string name = Project.LEDStringSection.IsDuplicatedFile(Value, Section);
                if (name != null)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, Value, name));
                }
                // The return value is discarded; the file can be rejected here only by an
                // exception from this call.
                EncodeFactory.IsSupportUserDefinedFile(Value, false);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }
    }
}
