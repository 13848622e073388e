/*
 * Switches the view model's culture to Traditional Chinese, Simplified Chinese or US English.
 * CanExecute stores its enum parameter in Language, and Execute ignores its own parameter and
 * switches on that stored value. The command therefore relies on CanExecute running first with the
 * menu value.
 */
using System.Globalization;

using Quaneno.QTone.Core;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    internal class LanguageCommand : ICommands
    {
        #region property

        protected ViewModel ViewModel
        {
            get;
            private set;
        }

        protected MenuItemType Language
        {
            get;
            private set;
        }

        #endregion property

        #region ctor/dtor

        internal LanguageCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        #endregion ctor/dtor

        #region method

        public override void Execute(object parameter)
        {
            ViewModel.AllowDrop = false;

            switch (Language)
            {
            case MenuItemType.TraditionalChinese:
                ViewModel.CultureInfo = new CultureInfo("zh-TW");
                break;
            case MenuItemType.SimplifiedChinese:
                ViewModel.CultureInfo = new CultureInfo("zh-CN");
                break;
            case MenuItemType.English:
            // English and any other menu value fall back to en-US.
            default:
                ViewModel.CultureInfo = new CultureInfo("en-US");
                break;
            }

            ViewModel.AllowDrop = true;
        }

        public override bool CanExecute(object parameter)
        {
            // A null or non-enum parameter disables the command and leaves the previously stored
            // Language unchanged.
            if (parameter == null || !parameter.GetType().IsEnum)
            {
                return false;
            }

            Language = (MenuItemType)parameter;

            return true;
        }

        #endregion method
    }
}
