/*
 * Supplies the settings for a check-list document. It takes only a file name and a tool format,
 * fixes the build type and reports no halt-mode current. ConfigData recognises this class to set
 * the check-list document type and copy ForceClientName. It is not an ICoderConfig, so no coder
 * settings are built from it.
 */
namespace Quaneno.Bin.Html
{
    /// <summary>
    /// 提供產生Xml/Html用的參數資訊。
    /// </summary>
    public class CheckListConfig : IConfig
    {
        public CheckListConfig(string? fileName = null, Tools.ToolId specifyToolFormat = Tools.ToolId.None)
        {
            // A check list always uses the NotNyCoder build type; the constructor takes no build
            // type.
            _buildType = BuildType.NotNyCoder;
            _fileName = fileName;
            _specifyToolFormat = specifyToolFormat;
        }

        private readonly BuildType _buildType;

        private readonly string? _fileName;

        private readonly Tools.ToolId _specifyToolFormat;

        BuildType IConfig.BuildType
        {
            get
            {
                return _buildType;
            }
        }

        string? IConfig.FileName
        {
            get { return _fileName; }
        }

        /// <summary>
        /// 強制輸出的客戶名稱
        /// </summary>
        public string? ForceClientName { get; set; }

        /// <summary>
        /// Always null, so a check list never supplies a halt-mode current.
        /// </summary>
        Core.Options.CurrentType? IConfig.NX1EF_HaltModeCurrent
        {
            get { return null; }
        }

        Tools.ToolId IConfig.SpecifyToolFormat
        {
            get { return _specifyToolFormat; }
        }
    }
}
