namespace Quaneno.QSpeech.Domain
{
    /// <summary>
    /// 產生空白專案檔策略
    /// </summary>
    internal interface IGenerateDefaultProject
    {
        /// <summary>
        /// 執行產生空白專案檔
        /// </summary>
        /// <param name="configure">產生空白專案檔設定檔</param>
        /// <returns>執行結果</returns>
        BuildProjectResult Execute(GenerateDefaultProjectConfigure configure);
    }
}
