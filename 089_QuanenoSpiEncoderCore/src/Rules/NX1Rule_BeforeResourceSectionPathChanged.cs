/*
 * Validates a candidate file path for a user-defined section. Virtual sections and paths that do
 * not exist pass unchecked. A file already claimed by another entry in UserDefinedSection is
 * rejected with E0000. Otherwise EncodeFactory.IsSupportUserDefinedFile must accept it, and errors
 * are rethrown with their message.
 */
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;
using System.IO;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// ユーザー定義パス変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_BeforeResourceSectionPathChanged : AbstractUserDefined_SectionRule<string, UserDefined_Section>
    {
        public NX1Rule_BeforeResourceSectionPathChanged(SpiEncoderProject project) : base(project)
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
                string name = Project.UserDefinedSection.IsDuplicatedFile(Value, Section);
                if (name != null)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, Value, name));
                }
                // The call's return value is unused; rejection happens only through an exception
                // thrown from it.
                EncodeFactory.IsSupportUserDefinedFile(Value, false);
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }
    }
}
