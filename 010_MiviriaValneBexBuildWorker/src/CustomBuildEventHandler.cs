namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// 處理Custom事件的函示指標
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void CustomBuildEventHandler(object sender, CustomBuildEventArgs e);
}
