using System.Collections.Generic;

namespace Quaneno.QSpeech.Domain
{
    /// <summary>
    /// 外掛版 API介面
    /// </summary>
    /// <remarks>
    /// (1) 產生MP3專案檔的API
    /// (2) 檢查專案檔的過度確認是否可以執行外掛ＭＰ３
    /// </remarks>
    internal interface IDomainApi_MP3Like
    {
        /// <summary>
        /// 確認是否為有效的Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath"><para>Q-Speech專案檔路徑</para>
        /// <para type="">支援多版本nspr專案檔以及靜態nsfx專案檔</para></param>
        /// <returns>是否為有效的Q-Speech專案檔</returns>
        bool SupportProject(string inputProjectPath);

        /// <summary>
        /// 匯出Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputProjectPath">待產生專案檔路徑</param>
        /// <returns>是否執行匯出，如果執行失敗則回傳偽</returns>
        bool ExportProject(string inputProjectPath, string outputProjectPath);

        /// <summary>
        /// 產生MP3專案檔
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputBinPath">MP3專案檔路徑</param>
        /// <returns>是否完成產生MP3專案檔</returns>
        BuildProjectResult BuildProject(string inputProjectPath, string outputBinPath);

        /// <summary>
        /// 優化Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputProjectPath">待產生專案檔路徑，可以與inputProjectPath相同表示覆蓋原始檔案</param>
        /// <returns>是否完成優化Q-Speech專案檔</returns>
        BuildProjectResult Optimize(string inputProjectPath, string outputProjectPath);

        /// <summary>
        /// 產生Q-Speech專案檔
        /// </summary>
        /// <param name="outputProjectPath">待產生專案檔路徑</param>
        /// <param name="body">COB型號，例如NY288F032N，分別支援32M-Bits大小啟動條件</param>
        /// <param name="sections"><para>定義記錄內容，每個元素會產生一個專案檔記錄內容，依照序列索引產生記錄內容流水號，即索引值1產生流水號1</para></param>
        /// <returns>是否完成產生Q-Speech專案檔</returns>
        BuildProjectResult GenerateDefaultProject(string outputProjectPath, string body, List<VoiceSectionInformation> sections);

        /// <summary>
        /// 混合Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputProjectPath">待產生專案檔路徑，可以與inputProjectPath相同表示覆蓋原始檔案</param>
        /// <param name="body">COB型號，例如NY288F032N，分別支援32M-Bits大小啟動條件</param>
        /// <param name="sections"><para>專案檔記錄內容，包含有效的流程表，需要符合IC型號</para></param>
        /// <returns>是否完成混合Q-Speech專案檔</returns>
        bool GenerateMergeProject(string inputProjectPath, string outputProjectPath, string body, List<VoiceSectionInformation> sections);
    }
}
