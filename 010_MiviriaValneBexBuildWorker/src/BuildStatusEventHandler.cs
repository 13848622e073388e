namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// 處理BuildStatus事件的申明
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void BuildStatusEventHandler(object sender, BuildStatusEventArgs e);
}
