namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 基底配置
    /// </summary>
    /// <typeparam name="T">配置型別</typeparam>
    public class UndoBaseOption<T> : BaseOption<T>
    {
        /// <summary>
        /// 驗證成功與否
        /// </summary>
        private bool _success = true;

        /// <summary>
        /// 基底配置建構
        /// </summary>
        /// <param name="value">配置數值</param>
        /// <param name="enabled">是否啟用</param>
        public UndoBaseOption(T value, bool enabled = true) : base(value, enabled)
        {
            // The undo value starts as the constructor value, so Cancel before any Verify returns
            // to it.
            UndoValue = value;
        }

        /// <summary>
        /// 基底配置建構
        /// </summary>
        /// <param name="value">配置數值</param>
        /// <param name="enabled">是否啟用</param>
        /// <param name="text">配置文字</param>
        public UndoBaseOption(T value, bool enabled, string text) : base(value, enabled, text)
        {
            UndoValue = value;
        }

        /// <summary>
        /// 還原成功數值
        /// </summary>
        public T UndoValue
        {
            internal get;
            set;
        }

        /// <summary>
        /// 復原成驗證成功數值
        /// </summary>
        internal void Cancel()
        {
            // Drops every change made since the last Verify, or since construction if Verify has
            // not been called.
            Value = UndoValue;
        }

        /// <summary>
        /// 驗證成功
        /// </summary>
        internal void Verify()
        {
            // Makes the current value the one that Cancel will restore.
            UndoValue = Value;
        }

        /// <summary>
        /// 驗證成功與否
        /// </summary>
        public bool Success
        {
            get
            {
                return _success;
            }

            set
            {
                // Notifies only on a real change, so bindings are not refreshed when the value is
                // set to the same value.
                if (_success != value)
                {
                    _success = value;
                    OnPropertyChanged("Success");
                }
            }
        }

    }

}
