/*
 * A NY7MarkStateCommand whose constructor sets CurrentType to MelodyMark, so the editor opens on
 * tab index 0.
 */
using Quaneno.QCode.Wpf.ViewModel;
using Quaneno.QCode.Wpf.ViewModel.MarkState;

namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// 旋律標準狀態值設定。
    /// </summary>
    class NY7MelodyMarkCommand : NY7MarkStateCommand
    {

        public NY7MelodyMarkCommand()
        {
            CurrentType = MarkType.MelodyMark;
        }
    }
}
