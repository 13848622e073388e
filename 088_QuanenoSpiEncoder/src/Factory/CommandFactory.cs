using Commands = Quaneno.SpiEncoder.Command;
using Core = Quaneno.SpiEncoder.Core;
using GraphicalUserInterface = Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Factory
{
    /// <summary>コマンドファクトリー</summary>
    internal static class CommandFactory
    {
        #region メソッド

        /// <summary>ボイスセクション追加コマンドを提供します。</summary>
        /// <param name="series">NX/NYどのシリーズか</param>
        /// <param name="viewModel">ビューモデル</param>
        /// <returns>ボイスセクション追加コマンド</returns>
        internal static System.Windows.Input.ICommand GetVoiceSection_AddCommand(this Quaneno.Core.ChipSeries series, GraphicalUserInterface.ViewModel viewModel)
        {
            // Any series other than NY6 and VALRATRA falls through to the NX1 command, so a newly added
            // series silently gets NX1 behaviour until a case is added.
            switch (series)
            {
                case Quaneno.Core.ChipSeries.NY6: return new Commands.NY6_VoiceSection_AddCommand(viewModel);
                case Quaneno.Core.ChipSeries.VALRATRA: return new Commands.VALRATRA_VoiceSection_AddCommand(viewModel);
                default: return new Commands.NX1_VoiceSection_AddCommand(viewModel);
            }
        }

        /// <summary>ボイスセクション挿入コマンドを提供します。</summary>
        /// <param name="series">NX/NYどのシリーズか</param>
        /// <param name="viewModel">ビューモデル</param>
        /// <returns>ボイスセクション挿入コマンド</returns>
        internal static System.Windows.Input.ICommand GetVoiceSection_InsertCommand(this Quaneno.Core.ChipSeries series, GraphicalUserInterface.ViewModel viewModel)
        {
            // Mirrors the add factory: unlisted series get the NX1 insert command, so the two
            // switches must be kept in step.
            switch (series)
            {
                case Quaneno.Core.ChipSeries.NY6: return new Commands.NY6_VoiceSection_InsertCommand(viewModel);
                case Quaneno.Core.ChipSeries.VALRATRA: return new Commands.VALRATRA_VoiceSection_InsertCommand(viewModel);
                default: return new Commands.NX1_VoiceSection_InsertCommand(viewModel);
            }
        }

        #endregion
    }
}
