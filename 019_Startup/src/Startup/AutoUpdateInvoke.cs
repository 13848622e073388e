/*
 * Starts the auto-update tool, when its info can be obtained, passing the product name with build
 * version and a culture that stays the thread's current culture only for Simplified or Traditional
 * Chinese.
 */
using Quaneno.Tools;
using System.Globalization;

namespace Startup
{
    internal class AutoUpdateInvoke
    {        
        internal void Invoke()
        {
            var info = default(IToolInfo);
            if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdateLite, out info))
            {
                var cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                switch (cultureInfo.LCID)
                {
                    case 2052: //zh-CN
                    case 1028: //zh-TW
                        break;
                    // Every other culture, including any English culture, is replaced by en-US.
                    default:
                        cultureInfo = new CultureInfo("en-US");
                        break;
                }

                info.Invoke(
                        new AutoUpdateInvokeParameter(
                                QuanenoAssemblyInfo.QuanenoProductName + " " + QuanenoAssemblyInfo.QuanenoBuildVersion
                                , cultureInfo
                                )
                        );
            }
        }
        
    }
}
