namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// 處理所有event的函式指標
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void AnyEventHandler (object sender, BuildEventArgs e);
}
