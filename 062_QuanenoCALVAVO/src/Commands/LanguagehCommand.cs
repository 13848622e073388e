/*
 * Switches the view model's culture to the supported culture named by the command parameter.
 * CanExecute does the lookup and caches the match in Culture. Execute assigns whatever Culture
 * holds, so it depends on a prior CanExecute call with the same parameter.
 */
using System.Globalization;
using System.Linq;

using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Gui;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// 言語イベント
    /// </summary>
    internal class LanguagehCommand : ICommands
    {
        /// <summary>
        /// ProjectのViewModel
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// 言語
        /// </summary>
        protected CultureInfo Culture { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel"></param>
        internal LanguagehCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// 言語切换
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            ViewModel.CultureInfo = Culture;
        }

        /// <summary>
        /// Command有効/無効フラグ判定
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter)) return false;
            string name = parameter as string;
            // Takes the first supported culture whose Name equals the string; a non-string
            // parameter or an unknown name returns false and leaves Culture unchanged.
            foreach (CultureInfo cultureInfo in Setting.SUPPORT_CULTURE.Where(item => item.Name == name))
            {
                Culture = cultureInfo;
                return true;
            }
            return false;
        }
    }
}
