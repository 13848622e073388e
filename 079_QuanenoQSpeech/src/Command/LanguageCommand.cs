/*
 * Switches the view model's culture to Traditional Chinese, Simplified Chinese or English,
 * according to the menu value passed as the command parameter.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using Quaneno.Windows;

namespace Quaneno.QSpeech.Command
{
    internal class LanguageCommand : ICommands
    {
        protected ViewModel ViewModel { get; private set; }
        protected MenuItemType Language { get; private set; }

        internal LanguageCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// Uses the Language value stored by the latest CanExecute call, so Execute depends on
        /// CanExecute having run with the same parameter.
        /// </summary>
        public override void Execute(object parameter)
        {
            ViewModel.AllowDrop = false;
            switch (Language)
            {
                case MenuItemType.TraditionalChinese:
                    ViewModel.CultureInfo = new System.Globalization.CultureInfo("zh-TW");
                    break;
                case MenuItemType.SimplifiedChinese:
                    ViewModel.CultureInfo = new System.Globalization.CultureInfo("zh-CN");
                    break;
                case MenuItemType.English:
                // Any other menu value falls through to en-US.
                default:
                    ViewModel.CultureInfo = new System.Globalization.CultureInfo("en-US");
                    break;
            }
            ViewModel.AllowDrop = true;
        }

        public override bool CanExecute(object parameter)
        {
            // Only enum parameters are accepted, and the value is kept for Execute.
            if (!parameter.GetType().IsEnum)
                return false;
            Language = (MenuItemType)parameter;
            return true;
        }

    }
}
