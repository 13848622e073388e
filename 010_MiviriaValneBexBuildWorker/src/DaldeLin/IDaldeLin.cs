namespace Miviria.ValneBex.BuildWorker.DaldeLin
{
    /// <summary>
    /// 建置流程器：建置、清除，以及建置後的處理
    /// </summary>
    public interface IDaldeLin
    {
        bool Build();

        bool Clean();

        bool PostProcess();
    }
}
