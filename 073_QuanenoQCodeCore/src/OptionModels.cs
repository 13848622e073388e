using System.Collections.Generic;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Core
{
    /// <summary>
    /// The [Voice File] section: its files and the size optimisations asked for.
    /// </summary>
    public class VoiceFileOption
    {
        public IList<IQCodeFile> Files { get; } = new List<IQCodeFile>();

        public bool OptimizeSize_ADPCM { get; set; }

        public bool OptimizeSize_SBC { get; set; }

        public bool OptimizeSize_SBC1 { get; set; }
    }

    /// <summary>
    /// A signal of an action file.
    /// </summary>
    public class ActionSignal
    {
        public string File { get; set; }

        public string Signal { get; set; }
    }

    /// <summary>
    /// A single-pin action: its label and signal.
    /// </summary>
    public class ActionSingleItem
    {
        public string Label { get; set; }

        public ActionSignal Signal { get; set; } = new ActionSignal();
    }

    /// <summary>
    /// A multi-pin action: its label and one signal for each of the action pins.
    /// </summary>
    public class ActionMultiItem
    {
        public string Label { get; set; }

        public IList<ActionSignal> Signals { get; } = new List<ActionSignal>();
    }

    /// <summary>
    /// Action (PWM-IO light show) settings.
    /// </summary>
    public class ActionOption
    {
        public bool Enable { get; set; }

        public int FrameRate { get; set; }

        public TimeBaseMode TimeBase { get; set; }

        public ActionTimer Timer { get; set; }

        public bool Compress { get; set; }

        public int PWM_FrameRate { get; set; }

        public IList<IoPin> HW_PWMIO { get; } = new List<IoPin>();

        public IList<IoPin> Pins { get; } = new List<IoPin>();

        public IList<ActionSingleItem> Single { get; } = new List<ActionSingleItem>();

        public IList<ActionMultiItem> Multi { get; } = new List<ActionMultiItem>();
    }

    /// <summary>
    /// States of one voice recognition group; Key is the group's position from 1.
    /// </summary>
    public class VrStateItem
    {
        public int Key { get; set; }

        public IList<State<string>> States { get; } = new List<State<string>>();
    }

    /// <summary>
    /// A combination of voice recognition groups; -1 stands for the voice tag group.
    /// </summary>
    public class VRComboItem
    {
        public int Key { get; set; }

        public IList<int> Groups { get; } = new List<int>();

        public IList<State<string>> States { get; } = new List<State<string>>();
    }

    /// <summary>
    /// Voice recognition settings.
    /// </summary>
    public class VROption
    {
        public string File { get; set; } = string.Empty;

        public VR_Applcation Applcation { get; set; }

        public int TagCount { get; set; }

        public bool Extend { get; set; }

        public bool Adapt { get; set; }

        public bool RAMSaving { get; set; }

        public int ComboTimeout { get; set; }

        public IList<VrStateItem> States { get; } = new List<VrStateItem>();

        public StateCollection<string> VTGState { get; } = new StateCollection<string>();

        public IList<VRComboItem> Combos { get; } = new List<VRComboItem>();
    }

    /// <summary>
    /// Settings every LED strip mode has.
    /// </summary>
    public class LEDStripModeOption
    {
        public bool Enable { get; set; }

        public LEDType RGB { get; set; } = LEDType.GRB;

        public LEDStringCode CODE0 { get; set; }

        public LEDStringCode CODE1 { get; set; }
    }

    public class SingleStringOption : LEDStripModeOption
    {
        public IList<PinOption> Pins { get; } = new List<PinOption>();
    }

    public class SyncPlayOption : LEDStripModeOption
    {
        public IList<PinOption> CSVData { get; } = new List<PinOption>();
    }

    public class POVPendulumOption : LEDStripModeOption
    {
        public POVPolarity Polarity { get; set; }

        public LedSequenceMode Sequence { get; set; }

        public int Resolution { get; set; }

        public int Amount { get; set; }

        public IList<PinOption> CSVData { get; } = new List<PinOption>();
    }

    public class ScrollingTextOption : LEDStripModeOption
    {
        public ScrollingTextUnit Unit { get; set; }

        public ScrollingTextUnitType UnitType { get; set; }

        public int Width { get; set; } = 1;

        public int Height { get; set; } = 1;

        public int Rotate { get; set; }

        public IList<IoPin> Pins { get; } = new List<IoPin>();
    }

    /// <summary>
    /// The [LED Strip] section.
    /// </summary>
    public class LEDStripOption
    {
        public ActionTimer Timer { get; set; }

        /// <summary>
        /// Period in ms.
        /// </summary>
        public int Period { get; set; }

        public IList<IQCodeFile> Files { get; } = new List<IQCodeFile>();

        public SingleStringOption SingleString { get; } = new SingleStringOption();

        public SyncPlayOption SyncPlay { get; } = new SyncPlayOption();

        public POVPendulumOption POVPendulum { get; } = new POVPendulumOption();

        public ScrollingTextOption ScrollingText { get; } = new ScrollingTextOption();
    }
}
