namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 區間
    /// </summary>
    /// <typeparam name="T">區間配置的型別</typeparam>
    public class Range<T>
    {
        /// <summary>
        /// 初始配置
        /// </summary>
        public UndoBaseOption<T> Initial
        {
            get;
        }

        /// <summary>
        /// 結尾配置
        /// </summary>
        public UndoBaseOption<T> Final
        {
            get;
        }

        public UndoBaseOption<bool> Synchronize
        {// 同步對話選項
            get;
        }

        /// <summary>
        /// 區間建構
        /// </summary>
        /// <param name="initialValue">初始配置數值</param>
        /// <param name="finalValue">結尾配置數值</param>
        internal Range(T initialValue, T finalValue)
        {
            // Initial starts enabled and Final starts disabled. Each one's undo value is its
            // starting value, so Cancel before any Verify restores these.
            Initial = new UndoBaseOption<T>(initialValue, true);
            Final = new UndoBaseOption<T>(finalValue, false);
            // Synchronize starts enabled and true.
            Synchronize = new UndoBaseOption<bool>(true, true); //預設 默認同步配置
        }

        /// <summary>
        /// 復原成最後一次的驗證
        /// </summary>
        internal void Cancel()
        {
            // Restores all three options to their last verified values.
            Initial.Cancel();
            Final.Cancel();
            Synchronize.Cancel();
        }

        /// <summary>
        /// 驗證
        /// </summary>
        internal void Verify()
        {
            // Commits the current values of all three options as the new restore points for
            // Cancel.
            Initial.Verify();
            Final.Verify();
            Synchronize.Verify();
        }

    }

}
