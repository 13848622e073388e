using Quaneno.NorriTec.Services;
using System.CodeDom.Compiler;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Services
{
    /// <summary>
    /// 对话窗服务
    /// </summary>
    internal static class DialogServices
    {
        /// <summary>
        /// 获得和设置进阶设定对话窗的参数
        /// </summary>
        public static AdvanceSettingsDialogProperties AdvanceSettingeDialogPropertie { get; set; } = new AdvanceSettingsDialogProperties(false);
    }
}
