using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// zh-TW : 定義音源的參數。
    /// en-US : Defines the parameters of the riff bin file.
    /// </summary>
    public interface IRiffBinFile
    {
        /// <summary>
        /// zh-TW : 限制資訊。
        /// en-US : The limit of bin file.
        /// </summary>
        BinFileLimitInfo LimitInfo { get; }

        /// <summary>
        /// zh-TW : 音源檔的段落的檢查資訊。
        /// en-US : Segment inspection information for riff bin files.
        /// </summary>
        QuanenoRiffFileInfo QuanenoInfo { get; }

        /// <summary>
        /// zh-TW : 檔案訊息
        /// en-US : Just FileInfo
        /// </summary>
        BinFileInfo BinFileInfo { get; }


    }
}
