/*
 * Reacts to a change of chip series Value. It first applies GlobalRule.SectionFunctionRule, then
 * switches the project's rule table to the one for Value. It then re-derives the voice section
 * play speed, bandwidth, bit rate, optimizer, factor and subband settings, the sentences' maximum
 * mute, the export and demo body lists, and the action time base. Resource alignment and padding
 * follow, and ROM sizes across the project are cleared last.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// IC本体変更処理規制クラスです。
    /// </summary>
    internal class NY7Rule_ICBodyChange : AbstractRule<ChipSeries>
    {
        public NY7Rule_ICBodyChange(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            // Runs before ChangeRuleTable, so it works under the rule table that was in place
            // before the switch.
            GlobalRule.SectionFunctionRule(Project);
            //変更後のICBodyにより規制情報を変更
            Project.ChangeRuleTable(Value);
            //ボイスセクションのプレイスピードの変更
            GlobalRule.Section_PlaySpeedRule(Value, Project.VoiceSection);
            //ボイスセクションの周波数幅の変更
            GlobalRule_NX1.Section_BandwidthRule(Project);
            //ボイスセクションの転送レートの変更
            GlobalRule_NX1.Section_BitRateRule(Project);
            //ボイスセクションの音源向上の変更
            GlobalRule_NX1.Section_OptimizerRule(Project);
            //ファクタのリミット
            NX1Rule.Section_FactorRule(Project.VoiceSection);
            //ボイスセクションのサブバンド周波数幅の変更
            NX1Rule.Section_SubbandBandwidthRule(Project.VoiceSection);
            //ボイスセクションのサブバンド転送レートの変更
            NX1Rule.Section_SubbandBitRate(Project.VoiceSection);
            //文の最大無音区間の算出
            GlobalRule_NY6.Section_MaxMuteRule(Value, Project.Sentences);
            //ボイスセクションのプレイスピードの変更 ※文の最大無音区間の後
            NX1Rule.Section_PlaySpeedRule(Project.VoiceSection);
            //出力リストの初期化
            GlobalRule.ModifyExportList(Value, Project.Info.Export);
            //デモICボディリストの初期化
            GlobalRule.ModifyDemoICBodyList(Value, Project.Info.ICBody);
            //デモOTPボディリストの初期化
            GlobalRule.ModifyDemoOtpBodyList(Value, Project.Info.MaskRomBody);
            //動作データセクションの時間単位の変更
            GlobalRule.ActionSection_TimeBaseRule(Value, Project.ActionSection.TimeBase);
            // Alignment is adjusted before padding, and ClearRomSize runs only after every other
            // adjustment above has finished.
            GlobalRule.ModifyResourceSectionAlignment(Project);
            GlobalRule.ModifyResourceSectionPadding(Project);
            GlobalRule.ClearRomSize(Project);
        }
    }
}
