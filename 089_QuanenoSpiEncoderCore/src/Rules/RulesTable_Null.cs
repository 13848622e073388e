using Quaneno.Audio.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// Null規則集
    /// </summary>
    internal class RulesTable_Null : RulesTable
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public RulesTable_Null(SpiEncoderProject project) : base(project) { }

        #endregion

        #region RuleTable

        /// <summary>
        /// 音声セクションを再読込したときの規則
        /// </summary>
        public override IRule VoiceSectionsReloadRule { get; protected set; } = new NullRule();

        /// <summary>
        /// Midiセクションを再読込したときの規則
        /// </summary>
        public override IRule MidiSectionsReloadRule { get; protected set; } = new NullRule();

        /// <summary>
        /// 全音色セクションを再読込したときの規則
        /// </summary>
        public override IRule ToneFileReloadRule { get; protected set; } = new NullRule();

        /// <summary>
        /// ユーザー定義セクション群を再読込したときの規則
        /// </summary>
        public override IRule UserDefinedSectionsReloadRule { get; protected set; } = new NullRule();

        /// <summary>
        /// 音声認識セクションを再読込したときの規則
        /// </summary>
        public override IRule CyberonVoiceRecognitionsSectionReloadRule { get; protected set; } = new NullRule();

        /// <summary>
        /// アクションセクションを再読込したときの規則
        /// </summary>
        public override IRule ActionSectionsReloadRule { get; protected set; } = new NullRule();

        /// <summary>
        /// ユーザー定義セクションを再読込したときの規則
        /// </summary>
        public override IRule UserDefinedSectionReloadRule { get; protected set; } = new NullRule();

        /// <summary>
        /// LEDストリップセクションを再読込したときの規則
        /// </summary>
        public override IRule LEDStripSectionReloadRule { get; protected set; } = new NullRule();

        #endregion
    }
}
