using Quaneno.Core;
using Quaneno.SpiEncoder.Rules;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Gui Undo規則付きのオプションコントロール
    /// </summary>
    public sealed class GuiUndoRuleOption<T> : GuiRuleOption<T>, IUndoOption<T>
    {
        /// <summary>
        /// Undo値
        /// </summary>
        private T _undoValue;


        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="enabled">有効フラグ</param>
        /// <param name="chipSeries">シリーズ情報</param>
        /// <param name="optionType">オプションタイプ</param>
        /// <param name="ruleTable">規則テーブル</param>
        public GuiUndoRuleOption(T value, bool enabled, ChipSeries chipSeries, ItemType optionType, GuiRulesTable ruleTable)
            : base(value, enabled, chipSeries, optionType, ruleTable, false)
        {
        }


        /// <summary>
        /// Undo用初期化
        /// </summary>
        public void OptionInitialization()
        {
            // Records the current value as the point that a later OptionCancel restores to.
            this._undoValue = this.Value;
        }
        /// <summary>
        /// 値取消し
        /// </summary>
        public void OptionCancel()
        {
            // Restores the value saved by the last OptionInitialization or OptionVerify call.
            this.Value = this._undoValue;
        }
        /// <summary>
        /// Optionチェック
        /// </summary>
        /// <param name="defaultValue">規則に沿わない場合の代理値</param>
        public void OptionVerify(T defaultValue)
        {
            // A disabled option cannot keep its value, so it falls back to the given default
            // before the undo point is taken.
            if (!this.Enabled)
                this.Value = defaultValue;
            // The verified value becomes the new undo point, so a cancel after verification never
            // brings back a rejected value.
            this.OptionInitialization();
        }
    }
}
