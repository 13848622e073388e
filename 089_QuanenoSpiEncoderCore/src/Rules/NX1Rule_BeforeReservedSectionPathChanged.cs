/*
 * Validates a candidate file path for a reserved section. Virtual sections and missing files pass.
 * Duplicates are searched only within ReservedSections for this section's own SectionType, and a
 * hit raises E0000. Surviving files are checked with EncodeFactory.IsSupportUserDefinedFile, and
 * failures are rethrown carrying the message.
 */
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;
using System.IO;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// リザーブ領域データ変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_BeforeReservedSectionPathChanged : AbstractUserDefined_SectionRule<string, Reserved_Section>
    {
        public NX1Rule_BeforeReservedSectionPathChanged(SpiEncoderProject project) : base(project)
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
                string name = Project.ReservedSections[Section.SectionType].IsDuplicatedFile(Value, Section);
                if (name != null)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, Value, name));
                }
                EncodeFactory.IsSupportUserDefinedFile(Value, false);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }
    }
}
