/*
 * Starts an external auto-update tool for the running product, but only when the tool is installed
 * and registered. It builds a product label from the entry assembly's attributes and passes it,
 * with the given culture, to the tool. Any exception is caught here, so callers never see one.
 */
using System;
using System.Reflection;
using System.Globalization;
using Quaneno.Core;
using Quaneno.Tools;

namespace Q_Writer {
    internal class AutoUpdate {

        public static void ExcuteAutoUpdate(bool isCheck, CultureInfo cultureInfo) {
            try {
                if ( !Core.UIHelper.IsInstallTool () ) {
                    return;
                }

                IToolInfo solution;
                if ( ToolInfoManager.TryGetInfo ( ToolId.AutoUpdate, out solution ) && solution != null ) {
                    // Falls back to the calling assembly when GetEntryAssembly returns null.
                    var assembly = Assembly.GetEntryAssembly () ?? Assembly.GetCallingAssembly ();
                    var product = ( QuanenoProductNameAttribute ) Attribute.GetCustomAttribute ( assembly, typeof ( QuanenoProductNameAttribute ) );
                    var version = ( QuanenoProductVersionAttribute ) Attribute.GetCustomAttribute ( assembly, typeof ( QuanenoProductVersionAttribute ) );
                    if ( product != null && version != null ) {
                        // For example, a product name "Q-Writer 6.32" with build version "B" gives
                        // "Q-Writer 6.32 B".
                        var param = new AutoUpdateInvokeParameter ( product.ProductName + " " + version.Version.BuildVersion, cultureInfo ) {
                            CheckForUpdates = isCheck
                        };
                        solution.Invoke ( param );

                        // Only in check mode does this call block until the tool exits; otherwise
                        // it returns right after Invoke.
                        if ( isCheck ) {
                            solution.WaitForExit ();
                        }
                    }
                }
            } catch ( Exception ) {
            }
        }
    }
}
