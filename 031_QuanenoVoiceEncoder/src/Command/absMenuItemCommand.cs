/*
 * Adds to the GUI command base the MenuItemType that keys this command's entry in
 * ViewModel.Commands, plus a helper to set that entry's Enabled flag.
 */
using Quaneno.VoiceEncoder.Core;

namespace Quaneno.VoiceEncoder.Command
{
    /// <summary>
    /// 具備MenuItemType的Command
    /// </summary>
    public abstract class absMenuItemCommand : absGuiCommand
    {
        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="viewModel">viewModel</param>
        /// <param name="menuItemType">選單類型</param>
        protected absMenuItemCommand(ViewModel viewModel, MenuItemType menuItemType) : base(viewModel)
        {
            MenuItemType = menuItemType;
        }

        /// <summary>
        /// 設定選項是否啟用
        /// </summary>
        /// <param name="enabled">啟用</param>
        /// <returns>傳入值</returns>
        protected bool SetEnabled(bool enabled)
        {
            // A missing view model, Commands dictionary or entry for this type means nothing is
            // set; the argument is returned either way, so a caller can publish and use the result
            // in one expression.
            if (ViewModel?.Commands is not null && ViewModel.Commands.ContainsKey(MenuItemType))
            {
                ViewModel.Commands[MenuItemType].Enabled = enabled;
            }

            return enabled;
        }

        /// <summary>
        /// 選單類型
        /// </summary>
        protected MenuItemType MenuItemType { get; }
    }
}
