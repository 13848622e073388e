/*
 * Switches the view model's culture from a language menu choice. CanExecute stores the chosen
 * MenuItemType, and Execute maps it to a culture.
 */
using Quaneno.OTP_Writing_Times.Core;

using System;
using System.Globalization;

namespace Quaneno.OTP_Writing_Times.Command
{
	internal class Menu_LanguageCommand : AbstractMenuItemCommand
	{
		protected MenuItemType Language { get; private set; }

		internal Menu_LanguageCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Language)
		{
		}

		public override void Execute(object parameter)
		{
			try
			{
				if (!this.CanExecute(parameter))
				{
					throw new Exception();
				}

				switch (this.Language)
				{
					case MenuItemType.TraditionalChinese:
						this.ViewModel.CultureInfo = new CultureInfo("zh-TW");

						break;
					case MenuItemType.SimplifiedChinese:
						this.ViewModel.CultureInfo = new CultureInfo("zh-CN");

						break;
					// English and any unlisted value both fall back to en-US. For example,
					// SimplifiedChinese gives zh-CN, but Exit would give en-US.
					case MenuItemType.English:
					default:
						this.ViewModel.CultureInfo = new CultureInfo("en-US");

						break;
				}
			}
			catch
			{
			}
		}

		public override bool CanExecute(object parameter)
		{
			// Null or non-enum parameters disable the command; Execute then throws and swallows
			// the exception, leaving the culture unchanged.
			if (parameter == null || !parameter.GetType().IsEnum)
			{
				return this.SetEnabled(false);
			}

			this.Language = (MenuItemType)parameter;

			return this.SetEnabled(true);
		}
	}
}
