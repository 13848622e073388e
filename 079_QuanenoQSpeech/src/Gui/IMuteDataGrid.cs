namespace Quaneno.QSpeech.Gui
{
    //
    // 摘要:
    //     DataGrid 顯示靜音的欄位參照.
    public interface IMuteDataGrid
    {
        //
        // 摘要:
        //     傳回靜音檔欄位筆數.
        int MuteLength { get; }
    }
}
