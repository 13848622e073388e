using Quaneno.QCode.Core;


namespace Quaneno.QCode.Utils
{
    /// <summary>
    /// Receives the progress notifications listed in the region below, each with plain EventArgs.
    /// </summary>
    public interface IProgressTarget
    {
        #region 进度报告事件
        // 进度百分比改变事件
        void OnPercentageChanged(System.EventArgs e);
        // 启动事件
        void OnStarted(System.EventArgs e);
        // 结束事件
        void OnEnded(System.EventArgs e);
        // 取消事件
        void OnCancelled(System.EventArgs e);
        // 标题行改变事件
        void OnTextChanged(System.EventArgs e);
        #endregion
    }

    /// <summary>
    /// An operation that shows its progress: Begin and Done bracket the work, and Percentage and
    /// Text update the display.
    /// </summary>
    public interface IProgressable
    {
        // 结束
        void Done();
        // 开始
        void Begin();

        #region 属性
        // Current progress list percentage.
        int Percentage { get; set; }
        // The text displayed on the header row of the control.
        string Text { get; set; }
        #endregion
    }
}
