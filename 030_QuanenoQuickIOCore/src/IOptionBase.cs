namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 選項類別
    /// </summary>
    public interface IOptionBase
    {
        /// <summary>
        /// 是否啟動
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// 名稱
        /// </summary>
        string Text { get; set; }
    }
}
