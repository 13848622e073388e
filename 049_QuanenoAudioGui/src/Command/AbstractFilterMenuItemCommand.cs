/*
 * Base for filter-dialog menu commands, each tied to one MenuItemType. Its CanExecute results are
 * mirrored onto that menu item's Enabled flag in the view model's Commands dictionary.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Command
{
    public abstract class AbstractFilterMenuItemCommand : AbstractGuiCommand<AudioFilterSettingViewModel>
    {
        protected MenuItemType MenuItemType { get; }

        protected AbstractFilterMenuItemCommand(MenuItemType menuItemType, AudioFilterSettingViewModel viewModel) : base(viewModel)
        {
            MenuItemType = menuItemType;
        }
        /// <summary>
        /// Returns its argument unchanged, so a CanExecute can update the menu item and return the
        /// value in one statement. Nothing is written when Commands is null or has no entry for
        /// this command's MenuItemType.
        /// </summary>
        protected bool SetEnabled(bool enabled)
        {
            if (ViewModel?.Commands != null && ViewModel.Commands.ContainsKey(this.MenuItemType) == true)
            {
                ViewModel.Commands[MenuItemType].Enabled = enabled;
            }
            return enabled;
        }

    }
}
