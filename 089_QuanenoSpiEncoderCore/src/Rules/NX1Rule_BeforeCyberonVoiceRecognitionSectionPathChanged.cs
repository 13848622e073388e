/*
 * Validates a new recognition file path for a CyberonVoiceRecognition section. Virtual sections
 * and missing files pass without checks, and a path another section already uses is rejected with
 * E0000. Otherwise the file is checked for the section's current VRAdapt setting. A cached result
 * is reused when the second item from CyberonVoiceRecognitionSourceRecord.Search is present; if
 * not, EncodeFactory.IsSupportCvrFile checks the file. Either way, the result is added back to the
 * record.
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
    /// CyberonVoiceRecognition認識パス変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_BeforeCyberonVoiceRecognitionSectionPathChanged : AbstractCyberonVoiceRecognition_SectionRule<string>
    {
        public NX1Rule_BeforeCyberonVoiceRecognitionSectionPathChanged(SpiEncoderProject project) : base(project)
        { }
        public override void Excuse()
        {
            try
            {
                //ファイルが存在しない場合、処理を行わない。
                if (Section.IsVirtualPath || !File.Exists(Value))
                {
                    return;
                }
                //同名前ファイルチェック
                string name = Project.CyberonVoiceRecognitionSection.IsDuplicatedFile(Value, Section);
                if (name != null)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, Value, name));
                }
                try
                {
                    // The lookup pairs the new path with the section's existing VRAdapt value.
                    Tuple<ResourceInformation<CvrFileResult>, ResourceInformation<CvrFileResult>> search = EncodeFactory.CyberonVoiceRecognitionSourceRecord.Search(Value, Section.VRAdapt.Value);
                    CvrFileResult result = search.Item2 != null ? search.Item2.Source : EncodeFactory.IsSupportCvrFile(Value, Section.VRAdapt.Value);
                    EncodeFactory.CyberonVoiceRecognitionSourceRecord.Add(Value, result, Section.VRAdapt.Value);
                }
                catch (FaultException<ErrorCode> exc)
                {
                    // A FaultException reports its inner exception's message when it has one, and
                    // otherwise the message for its ErrorCode.
                    throw new Exception(exc.InnerException?.Message ?? MessageFactory.GetMaessage(exc.Code));
                }
                catch (Exception exc)
                {
                    throw new Exception(exc.Message);
                }
            }
            catch (Exception exc)
            {
                // Every failure, including those rethrown above, leaves as a plain Exception with
                // only the message.
                throw new Exception(exc.Message);
            }
        }
    }
}
