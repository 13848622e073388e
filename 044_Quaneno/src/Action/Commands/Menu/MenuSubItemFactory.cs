/*
 * Returns the submenu items for a command type. The switch has only a default case, so each call
 * returns null whatever caller or type is given, and callers must treat null as no submenu.
 */
using System.Windows.Forms;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 菜单子项工厂。
    /// </summary>
    public class MenuSubItemFactory
    {
        /// <summary>
        /// 创建菜单子项。
        /// </summary>
        /// <param name="caller">呼叫者</param>
        /// <param name="type">菜单命令类型</param>
        /// <returns>菜单子项</returns>
        public static ToolStripItem[] Create(object caller, MenuCommandType type)
        {
            MenuCommandType t = type;
            switch (t)
            {
                    default:
                    return null;
            }
        }
    }
}
