/*
 * Holds the advanced-settings dialog option for enabling the FPGA version, set through the
 * constructor and changeable afterwards.
 */
namespace Quaneno.NorriTec.Services
{
    /// <summary>
    /// 保存进阶设定对话窗参数的类
    /// </summary>
    internal class AdvanceSettingsDialogProperties
    {
        /// <summary>
        /// 启用FGPA版本开关
        /// </summary>
        public bool EnFpgaVersion { get; set; }

        public AdvanceSettingsDialogProperties(bool enFpgaVersion)
        {
            this.EnFpgaVersion = enFpgaVersion;
        }
    }
}
