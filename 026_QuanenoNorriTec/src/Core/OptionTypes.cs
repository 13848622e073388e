/*
 * Option kinds numbered from 0 to 37 with no gaps, 38 in all, so a value can index a 38-entry
 * array directly.
 */
namespace Quaneno.NorriTec.Core
{
    public enum OptionTypes
    {
        VddVoltage = 0,
        PowerOnPlay = 1,
        PowerOnSentence = 2,
        PowerOnLoop = 3,
        ModeSwitch = 4,
        PopAtModeSwitch = 5,
        LowVoltageReset = 6,
        ToggleOnOff = 7,
        PauseResume = 8,
        NoiseTrigger = 9,
        EdgeLoop = 10,
        LoopOnOff = 11,
        LoopEnd = 12,
        LevelSequential = 13,
        LevelStop = 14,
        IoType = 15,
        TriggerMode = 16,
        Debounce = 17,
        InputType = 18,
        TriggerFunction = 19,
        ResetOnOff = 20,
        OutputCurrent = 21,
        ConnectedType = 22,
        /// <summary>
        /// TriggerMode2nd and Debounce2nd take 23 and 24, so they do not sit next to TriggerMode
        /// (16) or Debounce (17).
        /// </summary>
        TriggerMode2nd = 23,
        Debounce2nd = 24,
        PolSequential = 25,
        PowerOnInterrupt = 26,
        ResetStrength = 27,
        LvrLevel = 28,
        TimeBase = 29,
        Io1NoiseTrigger = 30,
        PolPlusLoopOnOff = 31,
        CurrentTrim = 32,
        CurrentTrimOption = 33,
        CurrentTrimModule = 34,
        PopTogglePause = 35,
        LightDimming = 36,
        ConstantCurrent = 37,
    }
}
