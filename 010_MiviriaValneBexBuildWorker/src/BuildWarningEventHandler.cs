namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// 處理 Warning 事件的函式指標
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void BuildWarningEventHandler (object sender, BuildWarningEventArgs e);
}
