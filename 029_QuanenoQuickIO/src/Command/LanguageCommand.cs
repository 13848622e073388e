/*
 * Switches the view model's culture according to a language menu item. CanExecute takes the
 * language from the command parameter, which must be an enum value, and updates the Enabled flag
 * of the matching command. Execute calls CanExecute first, so the culture applied is the one the
 * parameter names and not only the one given at construction.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using System;
using System.Globalization;

namespace Quaneno.Quick_IO.Command
{
    internal class LanguageCommand : ICommands
    {
        protected ViewModel ViewModel { get; }

        protected MenuItemType Language { get; private set; }

        internal LanguageCommand(ViewModel viewModel, MenuItemType menuItemType)
        {
            ViewModel = viewModel;
            Language = menuItemType;
        }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                // The thrown exception only jumps to the catch, which restores drag-and-drop
                // without changing the culture.
                if (!CanExecute(parameter)) throw new Exception();
                switch (Language)
                {
                    case MenuItemType.TraditionalChinese:
                        ViewModel.CultureInfo = new CultureInfo("zh-TW");
                        break;
                    case MenuItemType.SimplifiedChinese:
                        ViewModel.CultureInfo = new CultureInfo("zh-CN");
                        break;
                    case MenuItemType.English:
                    // Any other item, including an unlisted one, falls back to en-US.
                    default:
                        ViewModel.CultureInfo = new CultureInfo("en-US");
                        break;
                }
                ViewModel.AllowDrop = true;
            } catch
            {
                ViewModel.AllowDrop = true;
            }
        }

        public sealed override bool CanExecute(object parameter)
        {
            // A null or non-enum parameter leaves Language unchanged, so the entry that gets
            // disabled belongs to the language stored earlier.
            if (parameter is null || !parameter.GetType().IsEnum) return SetEnabled(false);
            Language = (MenuItemType)parameter;
            return SetEnabled(true);
        }

        private bool SetEnabled(bool enabled)
        {
            // Commands is indexed by the current Language, so the entry updated depends on what
            // the last successful check stored.
            ViewModel.Commands[Language].Enabled = enabled;
            return enabled;
        }
    }
}
