namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// 處理 BuildFinished 事件的函式指標
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void BuildFinishedEventHandler (object sender, BuildFinishedEventArgs e);
}
