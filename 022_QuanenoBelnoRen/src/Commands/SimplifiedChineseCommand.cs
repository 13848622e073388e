/*
 * Sets the current thread's culture and UI culture to zh-CN, then has the view model set and apply
 * its language. The culture change stays even when no view model is attached.
 */
using Quaneno.BelnoRen.Gui;
using Quaneno.Util;
using System.Threading;
using System.Windows;
using System.Globalization;
using Quaneno.BelnoRen.Core;

namespace Quaneno.BelnoRen.Commands
{
	internal class SimplifiedChineseCommand : ICommands
	{
        public override void Execute(object parameter)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            // The cast throws if DataContext holds an object of another type.
            var viewModel = (ViewModel)FormSingleton.MainForm.DataContext;
            if (viewModel != null)
            {
                viewModel.SetLanguage();
                viewModel.ChangeLanguage();
            }
        }
    }
}
