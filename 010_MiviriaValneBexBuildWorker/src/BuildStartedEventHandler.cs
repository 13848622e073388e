namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// 處理 BuildStarted 事件的函式指標
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void BuildStartedEventHandler (object sender, BuildStartedEventArgs e);
}
