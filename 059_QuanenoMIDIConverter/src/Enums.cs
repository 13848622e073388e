/*
 * Chip series choices and the manual and config tab settings as integer enums. Every enum here
 * except DynamicAllocationEnum has None = -1 for a choice not yet made.
 */
namespace Quaneno.MIDIConverter
{
    #region Series

    public enum ChipSeriesEnum : int
    {
        None = -1,
        NY7A = 0,
        NY7B_C = 1,
        NY6 = 2
    }
    #endregion
    #region Manual tab
    public enum MidiQuantize : int
    {
        None = -1,
        On = 0,
        Off = 1
    }
    #endregion

    #region Config tab

    public enum DynamicAllocationEnum : int
    {
        Enable = 0,
        Disable = 1
    }

    public enum PpOutVolumeEnum : int
    {
        None = -1,
        /// <summary>
        /// These values are indexes 0 to 3. The percentage appears only in the member name, so P100
        /// casts to 3, not 100.
        /// </summary>
        P50 = 0,
        P66 = 1,
        P83 = 2,
        P100 = 3
    }

    public enum VoiceOutputModeEnum : int
    {
        None = -1,
        Auto_Detect = 0,
        DAC = 1,
        Push_Pull = 2,
        PWM = 3
    }
    public enum SystemClockSetEnum : int
    {
        None = -1,
        _2MHz = 0,
        _4MHz = 1
    }

    public enum TimeBaseSetEnum : int
    {
        None = -1,
        Dot128 = 0,
        Dot256 = 1
    }

    #endregion
}
