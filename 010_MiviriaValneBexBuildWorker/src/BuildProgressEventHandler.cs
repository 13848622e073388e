namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// 處理BuildProgress事件的函式指標
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void BuildProgressEventHandler (object sender, BuildProgressEventArgs e);
}
