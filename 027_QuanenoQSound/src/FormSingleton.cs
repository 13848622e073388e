/*
 * Keeps the main form and its panels in static fields. Initialize creates a new instance of each
 * of the nine panels, replacing any earlier ones, and does not set MainForm. QSoundDialog calls
 * Initialize first in its constructor, then assigns MainForm, and builds its split containers from
 * WaveComponent and SplitPreviewComponent. The fields are therefore null until Initialize has run.
 */
using Quaneno.QSound.Gui.MenuBar;
using Quaneno.QSound.Gui.StatusBar;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Gui.Component.WaveComponent;
using Quaneno.QSound.Gui.ToolBar;
using Quaneno.QSound.Gui.Component;

namespace Quaneno.QSound
{
    class FormSingleton
    {
        public static QSoundDialog MainForm { get; set; }
        public static Panel_AutoMute Component_AutoMute;
        public static Panel_SpeakerType Component_EQType;
        public static Panel_AlgorithmType Component_AlgorithmType;
        public static Panel_NoiseReduction Component_NoiseReduction;
        public static Panel_Resample Component_ReSample;
        public static Panel_VolumeControl Component_VolumeControl;
        public static Panel_Optimizer Component_Optimizer;
        public static DrawWave WaveComponent;
        public static SplitPreview SplitPreviewComponent;

        public static void Initialize()
        {
            Component_AutoMute = new Panel_AutoMute();
            Component_EQType = new Panel_SpeakerType();            
            Component_NoiseReduction = new Panel_NoiseReduction();
            Component_ReSample = new Panel_Resample();
            Component_VolumeControl = new Panel_VolumeControl();
            Component_Optimizer = new Panel_Optimizer();
            Component_AlgorithmType = new Panel_AlgorithmType();
            WaveComponent = new DrawWave();
            SplitPreviewComponent = new SplitPreview();
        }

    }
}
