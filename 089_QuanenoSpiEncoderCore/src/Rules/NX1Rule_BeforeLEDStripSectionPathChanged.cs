/*
 * Validates a candidate file path for an LED strip section. Virtual sections and missing files are
 * accepted unchecked. A path that IsDuplicatedFile finds on another LED strip section raises E0000
 * with the path and that name. Otherwise the file must pass
 * EncodeFactory.IsSupportUserDefinedFile, and errors come back as new Exceptions with the same
 * message.
 */
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;
using System.IO;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// LEDStripパス変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_BeforeLEDStripSectionPathChanged : AbstractLEDStrip_SectionRule<string>
    {
        public NX1Rule_BeforeLEDStripSectionPathChanged(SpiEncoderProject project) : base(project)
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
                string name = Project.LEDStripSection.IsDuplicatedFile(Value, Section);
                if (name != null)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, Value, name));
                }
                // The result is ignored; only an exception from this call rejects the path.
                EncodeFactory.IsSupportUserDefinedFile(Value, false);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }
    }
}
