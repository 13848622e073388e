/*
 * Sets the current thread's culture and UI culture to en-US, then has the view model reload and
 * apply its language texts. The culture change stays even with no view model attached.
 */
using System.Threading;
using System.Windows;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Gui;
using Quaneno.Util;
using System.Globalization;

namespace Quaneno.BelnoRen.Commands
{
    internal class EnglishCommand : ICommands
    {
        public override void Execute(object parameter)
        {
            ViewModel viewModel;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            viewModel = (ViewModel)FormSingleton.MainForm.DataContext;
            if (viewModel != null) { viewModel.SetLanguage(); viewModel.ChangeLanguage(); }
        }
    }
}
