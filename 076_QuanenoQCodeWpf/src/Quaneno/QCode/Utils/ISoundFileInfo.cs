using Quaneno.QCode.Core;


namespace Quaneno.QCode.Utils
{
    #region 音效表及增删或编辑音效的接口
    // 行属性接口
    public interface ISoundFileInfo
    {
        // 打开文件
        bool Open(string FilePath);
    }
    #endregion
}
