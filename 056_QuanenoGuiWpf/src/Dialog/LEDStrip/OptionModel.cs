/*
 * Groups the settings models for each LED strip mode into one object, each created once: single
 * string, file list, sync play, POV pendulum and scrolling text.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    public class OptionModel : ViewModelBase
    {
        public SingleStringModel SingleString { get; } = new SingleStringModel();
        public FileViewModel Files { get; } = new FileViewModel();
        /// <summary>
        /// Assigning an empty array clamps Count to 1, so sync play starts with one section of 7
        /// LEDs.
        /// </summary>
        public SyncPlayModel SyncPlay { get; } = new SyncPlayModel()
        {
            CSVData = new int[] { } // 初期状態は1件
        };
        public POVPendulumModel POVPendulum { get; } = new POVPendulumModel()
        {
            LED = 20,
            Count = 1
        };
        public ScrollingTextModel ScrollingText { get; } = new ScrollingTextModel();

    }
}
