/*
 * Validates a new VRAdapt setting Value for a CyberonVoiceRecognition section against the file the
 * section already points to. Virtual sections and missing files pass. A file shared with another
 * section is rejected with E0000. Otherwise a cached result from
 * CyberonVoiceRecognitionSourceRecord.Search is reused when its second item exists; if not,
 * EncodeFactory.IsSupportCvrFile checks the file under the new setting. The result is then
 * recorded under the path and Value.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using Quaneno.Util;
using System;
using System.IO;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// CyberonVoiceRecognition認識方式変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_BeforeVRAdaptChanged : AbstractCyberonVoiceRecognition_SectionRule<SwitchType>
    {
        public NX1Rule_BeforeVRAdaptChanged(SpiEncoderProject project) : base(project)
        { }

        public override void Excuse()
        {
            try
            {
                //ファイルが存在しない場合、処理を行わない。
                if (Section.IsVirtualPath || !File.Exists(Section.Path.Value))
                {
                    return;
                }
                //同名前ファイルチェック
                string name = Project.CyberonVoiceRecognitionSection.IsDuplicatedFile(Section.Path.Value, Section);
                if (name != null)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, Section.Path.Value, name));
                }
                try
                {
                    // Here the section's existing path is paired with the new setting, where the
                    // path rule pairs a new path with the existing setting.
                    Tuple<ResourceInformation<CvrFileResult>, ResourceInformation<CvrFileResult>> search = EncodeFactory.CyberonVoiceRecognitionSourceRecord.Search(Section.Path.Value, Value);
                    CvrFileResult result = search.Item2 != null ? search.Item2.Source : EncodeFactory.IsSupportCvrFile(Section.Path.Value, Value);
                    EncodeFactory.CyberonVoiceRecognitionSourceRecord.Add(Section.Path.Value, result, Value);
                }
                catch (FaultException<ErrorCode> exc)
                {
                    // Prefers the inner exception's message and falls back to the text for the
                    // fault's ErrorCode.
                    throw new Exception(exc.InnerException?.Message ?? MessageFactory.GetMaessage(exc.Code));
                }
                catch (Exception exc)
                {
                    throw new Exception(exc.Message);
                }
            }
            catch (Exception exc)
            {
                // All failures leave this rule as plain Exceptions holding only the message.
                throw new Exception(exc.Message);
            }
        }
    }
}
