/*
 * Gives the shortcut key for a menu command type: Insert for Add and Delete for Delete. Every
 * other type gets Keys.None, which leaves that item without a shortcut.
 */
using System.Windows.Forms;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 菜单快捷键工厂。
    /// </summary>
    public class MenuShortcutKeysFactory
    {
        /// <summary>
        /// 创建菜单命令快捷键。
        /// </summary>
        /// <param name="type">菜单命令类型</param>
        /// <returns>快捷键</returns>
        public static Keys Create(MenuCommandType type)
        {
            switch (type)
            {
                case MenuCommandType.Add:
                    return Keys.Insert;
                case MenuCommandType.Delete:
                    return Keys.Delete;
            }
            return Keys.None;
        }
    }
}
